/*
 * A pickup that spins in place, removes itself after ten seconds and, when an object tagged Player
 * touches it, plays its sound and files itself into the on-screen inventory by its own tag. It
 * first looks for a slot already holding that tag, in tabelaItemow2 for tags containing "klocek"
 * or in tabelaItemow otherwise, then in tabelaItemowDolna, and raises the saved count there. If
 * nothing matches, it loads the matching prefab from Resources, places it in the first empty slot
 * and saves a count of 1; with no empty slot nothing is saved and the pickup stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class zbierzItem : MonoBehaviour {
    void Start()
    {
        Invoke("zniszcz",10);
    }
    // Update is called once per frame
    void Update () {
        // Turns 90 degrees per second about the world up axis through its own position, so it
        // spins on the spot at any frame rate.
        transform.RotateAround(this.transform.position,Vector3.up,90*Time.deltaTime);
	}
    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player")
        {
            GetComponent<AudioSource>().Play();
            if (this.transform.tag.Contains("klocek"))
            {
                for (int i = 0; i < globalData.dane.tabelaItemow2.childCount; i++)
                {
                    // Each slot's child 0 is the holder; a filled holder's child 0 is the item
                    // icon, and the icon's child 1 carries the count Text.
                    Transform t = globalData.dane.tabelaItemow2.GetChild(i).GetChild(0);
                    if (t.childCount > 0 && t.GetChild(0).tag == this.transform.tag)
                    {
                        // PlayerPrefs.GetInt gives 0 for a missing key, so a saved count of 3
                        // becomes 4 and an unsaved one becomes 1.
                        int liczba = PlayerPrefs.GetInt(this.transform.tag + "_count") + 1;
                        t.GetChild(0).GetChild(1).GetComponent<Text>().text = liczba.ToString();
                        PlayerPrefs.SetInt(this.transform.tag + "_count", liczba);
                        // Destruction waits 0.16 s so the object playing the sound stays alive
                        // briefly; return ends the search at the first match.
                        Invoke("zniszcz", 0.16f);
                        return;
                    }
                }
            }
            else
            {
                for (int i = 0; i < globalData.dane.tabelaItemow.childCount; i++)
                {
                    Transform t = globalData.dane.tabelaItemow.GetChild(i).GetChild(0);
                    if (t.childCount > 0 && t.GetChild(0).tag == this.transform.tag)
                    {
                        int liczba = PlayerPrefs.GetInt(this.transform.tag + "_count") + 1;
                        t.GetChild(0).GetChild(1).GetComponent<Text>().text = liczba.ToString();
                        PlayerPrefs.SetInt(this.transform.tag + "_count", liczba);
                        Invoke("zniszcz", 0.16f);
                        return;
                    }
                }
            }
            for (int i = 0; i < globalData.dane.tabelaItemowDolna.childCount; i++)
            {
                Transform t = globalData.dane.tabelaItemowDolna.GetChild(i).GetChild(0);
                // In the lower grid the item sits at the holder's child 1, not child 0, so a
                // holder needs two children to match.
                if (t.childCount > 1 && t.GetChild(1).tag == this.transform.tag)
                {
                    int liczba = PlayerPrefs.GetInt(this.transform.tag + "_count") + 1;
                    t.GetChild(1).GetChild(1).GetComponent<Text>().text = liczba.ToString();
                    PlayerPrefs.SetInt(this.transform.tag + "_count", liczba);
                    Invoke("zniszcz", 0.16f);
                    return;
                }
            }
            // No matching slot was found anywhere, so the item goes to the first empty holder and
            // its count starts again at 1, replacing any value saved under this tag; with no empty
            // holder the new icon is dropped and nothing is saved.
            GameObject go = Instantiate(Resources.Load("szescianyDoTabeli/" + this.transform.tag), Vector3.zero, Quaternion.identity) as GameObject;
            Transform trans = go.transform;
            if (this.transform.tag.Contains("klocek"))
            {
                for (int i = 0; i < globalData.dane.tabelaItemow2.childCount; i++)
                {
                    if (globalData.dane.tabelaItemow2.GetChild(i).GetChild(0).childCount == 0)
                    {
                        // Only the first empty holder is used; break stops the loop right after
                        // it.
                        trans.parent = globalData.dane.tabelaItemow2.GetChild(i).GetChild(0);
                        trans.localPosition = Vector3.zero;
                        trans.localScale = new Vector3(2, 2);
                        Invoke("zniszcz", 0.16f);
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < globalData.dane.tabelaItemow.childCount; i++)
                {
                    if (globalData.dane.tabelaItemow.GetChild(i).GetChild(0).childCount == 0)
                    {
                        trans.parent = globalData.dane.tabelaItemow.GetChild(i).GetChild(0);
                        trans.localPosition = Vector3.zero;
                        trans.localScale = new Vector3(2, 2);
                        Invoke("zniszcz", 0.16f);
                        break;
                    }
                }
            }        
            if (trans.parent == null)
            {
                Destroy(go);
            }
            else
            {
                PlayerPrefs.SetInt(this.transform.tag + "_count", 1);
            }
        }
    }
    void zniszcz()
    {
        Destroy(this.gameObject);
    }
}
