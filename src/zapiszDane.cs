/*
 * Saves the objects under this transform to PlayerPrefs and rebuilds them from there on the next
 * start. zapiszDanePolozenie writes each child's tag, world position and y rotation under
 * index-suffixed keys, plus the total count. On Start, if a count is stored, zaladujDane runs one
 * second later. It clears the current children, respawns each saved object from Resources, then
 * schedules infoUpdate, which enables the player's CharacterController and static-batches the
 * rebuilt children under this object.
 */
using UnityEngine;

public class zapiszDane : MonoBehaviour {

	/// <summary>
	/// Holds the position of the entry being loaded; the values are only meaningful inside
	/// zaladujDanySzescian.
	/// </summary>
	float x, y, z;

	/// <summary>
	/// Holds the tag of the entry currently being loaded.
	/// </summary>
	string tagSzescianu;

    /// <summary>
    /// Holds the children handed to static batching; infoUpdate fills it.
    /// </summary>
    GameObject[] gos;

    // Use this for initialization
    void Start()
    {
        // Without a saved count there is nothing to load, so the scene keeps its existing objects
        // and infoUpdate is not scheduled from here.
        if (PlayerPrefs.HasKey("liczbaSzescianow"))
        {
            Invoke("zaladujDane", 1);
        }
    }

	/// <summary>
	/// This is the public save entry; no method of this class calls it.
	/// </summary>
	public void zapiszDanePolozenie()
	{
		// Keys use the child index: with three children, the tags go to szescianNr0 through
		// szescianNr2 and x to x_szescianNr0 through x_szescianNr2. Positions are in world space
		// and only the y Euler angle is kept, so any tilt around x or z is lost.
		for(int i = 0; i < transform.childCount; i++)
		{
			Transform szescian = transform.GetChild (i);

			PlayerPrefs.SetString("szescianNr" + i, szescian.tag);

			PlayerPrefs.SetFloat ("x_szescianNr" + i, szescian.transform.position.x);
			PlayerPrefs.SetFloat ("y_szescianNr" + i, szescian.transform.position.y);
			PlayerPrefs.SetFloat ("yObrot_szescianNr" + i, szescian.transform.eulerAngles.y);
			PlayerPrefs.SetFloat ("z_szescianNr" + i, szescian.transform.position.z);
		}

		// The count is written after the entries. If a save has fewer children than an earlier
		// one, the higher-index keys stay in PlayerPrefs but are never read, because loading stops
		// at this count.
		PlayerPrefs.SetInt ("liczbaSzescianow", transform.childCount);

		// Writes the preferences to disk now instead of waiting for the application to quit.
		PlayerPrefs.Save ();
	}


    void infoUpdate()
    {
        // Enables the CharacterController on an object tagged Player only once the rebuilt world
        // is in place.
        GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterController>().enabled = true;

        if (PlayerPrefs.HasKey("liczbaSzescianow"))
        {
            // The array is sized from the saved count when one exists, but the loop below writes
            // one entry per current child. The number of children therefore must not exceed that
            // count.
            gos = new GameObject[PlayerPrefs.GetInt("liczbaSzescianow")];
        }
        else
        {
            gos = new GameObject[transform.childCount];
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject szescian = transform.GetChild(i).gameObject;

            gos[i] = szescian;
        }

        // Combines the children's meshes for static batching, with this object as root;
        // static-batched objects are not meant to move afterwards.
        StaticBatchingUtility.Combine(gos, gameObject);
    }

    /// <summary>
    /// Rebuilds the world from the saved entries. Old children are removed first so that loading
    /// does not duplicate them.
    /// </summary>
    void zaladujDane()
    {
        // Destroy takes effect at the end of the frame, so these old children are gone before
        // infoUpdate collects children 1.5 seconds later.
        foreach (Transform child in transform)
            Destroy(child.gameObject);

        // GetInt returns 0 for a missing key, which gives an empty loop.
        int count = PlayerPrefs.GetInt("liczbaSzescianow");

        for (int i = 0; i < count; i++)
        {
            tagSzescianu = PlayerPrefs.GetString("szescianNr" + i);

            // Only the tags listed below are loaded. Any other saved tag matches no case and is
            // skipped, so that entry produces no object. Each case passes its own tag unchanged to
            // zaladujDanySzescian.
            switch (tagSzescianu)
            {
                case "c_trawa_klocek":
                    zaladujDanySzescian("c_trawa_klocek", i);
                    break;

                case "c_liscie_klocek":
                    zaladujDanySzescian("c_liscie_klocek", i);
                    break;

                case "c_lod_klocek":
                    zaladujDanySzescian("c_lod_klocek", i);
                    break;

                case "c_piasek_klocek":
                    zaladujDanySzescian("c_piasek_klocek", i);
                    break;

                case "c_kamien_klocek":
                    zaladujDanySzescian("c_kamien_klocek", i);
                    break;

                case "c_ziemia_klocek":
                    zaladujDanySzescian("c_ziemia_klocek", i);
                    break;

                case "c_podloga1":
                    zaladujDanySzescian("c_podloga1", i);
                    break;

                case "c_okno1_obrot":
                    zaladujDanySzescian("c_okno1_obrot", i);
                    break;

                case "c_drzwi1_obrot":
                    zaladujDanySzescian("c_drzwi1_obrot", i);
                    break;

                case "c_fotel_a_obrot":
                    zaladujDanySzescian("c_fotel_a_obrot", i);
                    break;

                case "c_fotel_b_obrot":
                    zaladujDanySzescian("c_fotel_b_obrot", i);
                    break;

                case "c_fotel_c_obrot":
                    zaladujDanySzescian("c_fotel_c_obrot", i);
                    break;

                case "c_fotel_d_obrot_x2":
                    zaladujDanySzescian("c_fotel_d_obrot_x2", i);
                    break;

                case "c_fotel_obrot":
                    zaladujDanySzescian("c_fotel_obrot", i);
                    break;

                case "c_kominek_obrot_x2":
                    zaladujDanySzescian("c_kominek_obrot_x2", i);
                    break;

                case "c_komputer_obrot":
                    zaladujDanySzescian("c_komputer_obrot", i);
                    break;

                case "c_krzeslo_obrot":
                    zaladujDanySzescian("c_krzeslo_obrot", i);
                    break;

                case "c_kuchnia_obrot":
                    zaladujDanySzescian("c_kuchnia_obrot", i);
                    break;

                case "c_lampa_obrot":
                    zaladujDanySzescian("c_lampa_obrot", i);
                    break;

                case "c_lodowka_obrot":
                    zaladujDanySzescian("c_lodowka_obrot", i);
                    break;

                case "c_lozko_b_obrot_x2":
                    zaladujDanySzescian("c_lozko_b_obrot_x2", i);
                    break;

                case "c_lozko_obrot_x2":
                    zaladujDanySzescian("c_lozko_obrot_x2", i);
                    break;

                case "c_ozdoba_obrot":
                    zaladujDanySzescian("c_ozdoba_obrot", i);
                    break;

                case "c_pralka_obrot":
                    zaladujDanySzescian("c_pralka_obrot", i);
                    break;

                case "c_radio_obrot":
                    zaladujDanySzescian("c_radio_obrot", i);
                    break;

                case "c_regal_obrot_x2":
                    zaladujDanySzescian("c_regal_obrot_x2", i);
                    break;

                case "c_sofa_b_obrot_x2":
                    zaladujDanySzescian("c_sofa_b_obrot_x2", i);
                    break;

                case "c_sofa_c_obrot_x2":
                    zaladujDanySzescian("c_sofa_c_obrot_x2", i);
                    break;

                case "c_sofa_obrot_x2":
                    zaladujDanySzescian("c_sofa_obrot_x2", i);
                    break;

                case "c_stolik_a_obrot_x2":
                    zaladujDanySzescian("c_stolik_a_obrot_x2", i);
                    break;

                case "c_stolik_b_obrot_x2":
                    zaladujDanySzescian("c_stolik_b_obrot_x2", i);
                    break;

                case "c_stolik_obrot":
                    zaladujDanySzescian("c_stolik_obrot", i);
                    break;

                case "c_szafka_a_obrot":
                    zaladujDanySzescian("c_szafka_a_obrot", i);
                    break;

                case "c_szafka_b_obrot":
                    zaladujDanySzescian("c_szafka_b_obrot", i);
                    break;

                case "c_szafka_c_obrot":
                    zaladujDanySzescian("c_szafka_c_obrot", i);
                    break;

                case "c_szafka_d_obrot":
                    zaladujDanySzescian("c_szafka_d_obrot", i);
                    break;

                case "c_taboret_a_obrot":
                    zaladujDanySzescian("c_taboret_a_obrot", i);
                    break;

                case "c_taboret_b_obrot":
                    zaladujDanySzescian("c_taboret_b_obrot", i);
                    break;

                case "c_telewizor_obrot":
                    zaladujDanySzescian("c_telewizor_obrot", i);
                    break;

                case "c_biurko_obrot_x2":
                    zaladujDanySzescian("c_biurko_obrot_x2", i);
                    break;

                case "c_drzwi_duze_biale_obrot_x4":
                    zaladujDanySzescian("c_drzwi_duze_biale_obrot_x4", i);
                    break;

                case "c_drzwi_duze_bialo_brazowe_obrot_x3":
                    zaladujDanySzescian("c_drzwi_duze_bialo_brazowe_obrot_x3", i);
                    break;

                case "c_okno_wysokie_obrot":
                    zaladujDanySzescian("c_okno_wysokie_obrot", i);
                    break;

                case "c_cegla_klocek":
                    zaladujDanySzescian("c_cegla_klocek", i);
                    break;

                case "c_cegla_jasna_klocek":
                    zaladujDanySzescian("c_cegla_jasna_klocek", i);
                    break;

                case "c_drewno_klocek":
                    zaladujDanySzescian("c_drewno_klocek", i);
                    break;

                case "c_drewno_kolko_klocek":
                    zaladujDanySzescian("c_drewno_kolko_klocek", i);
                    break;

                case "c_drewno_pasek_klocek":
                    zaladujDanySzescian("c_drewno_pasek_klocek", i);
                    break;

                case "c_kolor_czarny_z_dodatkiem_klocek":
                    zaladujDanySzescian("c_kolor_czarny_z_dodatkiem_klocek", i);
                    break;

                case "c_kolor_czerwony_klocek":
                    zaladujDanySzescian("c_kolor_czerwony_klocek", i);
                    break;

                case "c_kolor_fioletowy_klocek":
                    zaladujDanySzescian("c_kolor_fioletowy_klocek", i);
                    break;

                case "c_kolor_niebieski_klocek":
                    zaladujDanySzescian("c_kolor_niebieski_klocek", i);
                    break;

                case "c_kolor_zolty_klocek":
                    zaladujDanySzescian("c_kolor_zolty_klocek", i);
                    break;

                case "c_komin_cegla_klocek":
                    zaladujDanySzescian("c_komin_cegla_klocek", i);
                    break;

                case "c_podloga_biala_klocek":
                    zaladujDanySzescian("c_podloga_biala_klocek", i);
                    break;

                case "c_podloga_kwadrat_klocek":
                    zaladujDanySzescian("c_podloga_kwadrat_klocek", i);
                    break;

                case "c_podloga_pasek_klocek":
                    zaladujDanySzescian("c_podloga_pasek_klocek", i);
                    break;

                case "c_podloga_szachownica_pasek_klocek":
                    zaladujDanySzescian("c_podloga_szachownica_pasek_klocek", i);
                    break;

                case "c_skrzynia_klocek":
                    zaladujDanySzescian("c_skrzynia_klocek", i);
                    break;

                case "c_ziemia_pokryta_sniegiem_klocek":
                    zaladujDanySzescian("c_ziemia_pokryta_sniegiem_klocek", i);
                    break;
            }
        }

        // infoUpdate runs 1.5 seconds after the respawns, 2.5 seconds after Start in total.
        Invoke("infoUpdate", 1.5f);
    }

    /// <summary>
    /// Reads the stored x, y, z and y rotation for index i and spawns the Resources prefab at
    /// "szesciany/" plus the tag, at that position.
    /// </summary>
    void zaladujDanySzescian(string nazwa, int i)
    {
        x = PlayerPrefs.GetFloat("x_szescianNr" + i);
        y = PlayerPrefs.GetFloat("y_szescianNr" + i);
        z = PlayerPrefs.GetFloat("z_szescianNr" + i);

        float yObrot = PlayerPrefs.GetFloat("yObrot_szescianNr" + i);

        GameObject szescianProxy = Instantiate(Resources.Load("szesciany/" + nazwa), new Vector3(x, y, z), Quaternion.identity) as GameObject;

        // SetParent keeps the world position by default, so the saved world coordinates survive
        // reparenting.
        szescianProxy.transform.SetParent(transform);

        // The rotation is set after parenting, as world Euler angles: x and z are zero and y comes
        // from the save.
        szescianProxy.transform.eulerAngles = new Vector3(0, yObrot, 0);
    }
}
