/*
 * Sets up a level: Awake publishes the instance through getInstance, and Start activates the enemy
 * group chosen by the saved "cLvl" index, moves the player there and copies the inspector
 * references and limits into the static fields of dane. On a save with no coins it grants 1000
 * coins and starting ammo; on a first run it sets item counts, then places every counted item
 * prefab into the first free slot of its item table. The public methods serve as instance entry
 * points for weapon switching, sounds, ammo display, the ammo purchase steps and the return to the
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using globalData;

public class instalujDane : MonoBehaviour {

    public AudioSource zrodloDzwieku;
    /// <summary>
    /// Indexed by wlaczDzwiek; dane.hpGracza plays index 9, so the array needs at least ten clips
    /// for that call.
    /// </summary>
    public AudioClip[] wszystkieDzwieki;

    public GameObject tabelaWyboruBroni;
    public GameObject tabelaSklepu;

    public Transform wszystkieBronieGracza;

    public Animator animatorGlownejPostaci;

    public GameObject postacGlowna;

    public Text hp;
    public Text monety;

    public Button buyAmmoBtn;
    public Text buyAmmoTxt;
    public Text cenaAmmoText;
    public Text ammoCount;

    public Image ammoImg;

    public Sprite[] ammoSprite;

    public Animator efektKrwiAnim;

    public Animator koniecGry;

    public Transform tabelaItemow1;
    public Transform tabelaItemow2;
    public Transform tabelaItemow3;
    public Transform tabelaItemowDolna;

    public GameObject obrotItemu;

    private GameObject[] zaladowaneItemy;
    /// <summary>
    /// Filled in Start with every prefab loaded from the "szescianyDoTabeli" resources folder.
    /// </summary>
    public List<GameObject> itemy = new List<GameObject>();

    [Header("Ustawienia ile max postaci może pojawić się na planszy w jednym czasie.")]
    public int maxIloscMCSkins = 5;
    public int maxIloscCzolgow = 5;
    public int maxIloscHelikopterow = 5;
    public int maxIloscBombowcow = 5;
    public int maxIloscWyrzutni = 5;

    [Header("Liczba pkt potrzebna do ukończenia tego poziomu")]
    public int liczbaPkt = 10;

    [Header("Gdy gracz osiągnie wartość pozycji Y poniżej tej wartości, to nastąpi koniec gry.")]
    public float ponizejPowierchni = -10f;

    public Transform enemiesLevels;

    /// <summary>
    /// Assigned in Awake, so it is set before any Start method runs in the scene.
    /// </summary>
    public static instalujDane getInstance;
    private void Awake()
    {
        getInstance = this;
    }

    void Start ()
    {
        // The saved "cLvl" value, defaulting to 0, is used as a child index of enemiesLevels, and
        // that child's position becomes the player's spawn point.
        enemiesLevels.GetChild(PlayerPrefs.GetInt("cLvl", 0)).gameObject.SetActive(true);
        postacGlowna.transform.position = enemiesLevels.GetChild(PlayerPrefs.GetInt("cLvl", 0)).position;
        dane.nazwaAktualnejBroni = null;

        // Health is reset to 500 on every level load.
        dane.hpWartosc = 500;
        dane.animatorGlownejPostaci = animatorGlownejPostaci;
        dane.glowneZrodloDzwieku = zrodloDzwieku;
        dane.postacGlowna = postacGlowna;
        dane.hp = hp;
        dane.monety = monety;
        dane.gameCtrl = this;
        dane.buyAmmoBtn = buyAmmoBtn;
        dane.buyText = buyAmmoTxt;
        dane.cenaAmmoText = cenaAmmoText;
        dane.ammoCount = ammoCount;
        dane.efektKrwi = efektKrwiAnim;
        dane.koniecGryAnim = koniecGry;

        dane.tabelaItemow = tabelaItemow1;
        dane.tabelaItemow2 = tabelaItemow2;
        dane.tabelaItemowDolna = tabelaItemowDolna;
        dane.obrotItemu = obrotItemu;

        // The inspector value maxIloscMCSkins feeds the zombie limit in dane.
        dane.maxIloscZombie = maxIloscMCSkins;
        dane.maxIloscCzolgow = maxIloscCzolgow;
        dane.maxIloscHelikopterow = maxIloscHelikopterow;
        dane.maxIloscBombowcow = maxIloscBombowcow;
        dane.maxIloscWyrzutni = maxIloscWyrzutni;

        dane.aktualnaIloscZolnierzy = 0;
        dane.aktualnaIloscZombie = 0;
        dane.aktualnaIloscPolicji = 0;
        dane.aktualnaIloscTerrorystow = 0;
        dane.aktualnaIloscCzolgow = 0;
        dane.aktualnaIloscHelikopterow = 0;
        dane.aktualnaIloscBombowcow = 0;
        dane.aktualnaIloscWyrzutni = 0;

        dane.ponizejPowierzchni = ponizejPowierchni;
        #region kupujPierwszaBron
        // An existing "monety" key is read as is; without it the save is treated as new and gets
        // 1000 coins plus the starting ammo for every weapon.
        if (PlayerPrefs.HasKey("monety"))
        {
            dane.monetyWartosc = PlayerPrefs.GetInt("monety");
            dane.monety.text = "x" + dane.monetyWartosc.ToString();
        }
        else
        {
            PlayerPrefs.SetInt("monety", 1000);
            dane.monetyWartosc = PlayerPrefs.GetInt("monety");
            dane.monety.text = "x" + dane.monetyWartosc.ToString();
            PlayerPrefs.SetInt("ammoPistolet_m", 20);
            PlayerPrefs.SetInt("ammoPistolet_k", 80);

            PlayerPrefs.SetInt("ammoShotgun_m", 7);
            PlayerPrefs.SetInt("ammoShotgun_k", 98);

            PlayerPrefs.SetInt("ammoM16_m", 30);
            PlayerPrefs.SetInt("ammoM16_k", 90);

            PlayerPrefs.SetInt("ammoMinigun_m", 100);
            PlayerPrefs.SetInt("ammoMinigun_k", 100);

            PlayerPrefs.SetInt("ammoTesla_m", 100);

            PlayerPrefs.SetInt("ammoTrucizna_m", 100);

            PlayerPrefs.SetInt("ammoMiotacz_m", 10);

            PlayerPrefs.SetInt("ammoNoz_m", 10);

            PlayerPrefs.SetInt("ammoKoktajl_m", 100);

            PlayerPrefs.SetInt("ammoC4_m", 100);

            PlayerPrefs.SetInt("ammoGranat_m", 100);

            PlayerPrefs.SetInt("ammoBazooka_m", 100);
        }
        #endregion
        zaladowaneItemy = Resources.LoadAll<GameObject>("szescianyDoTabeli");
        itemy.AddRange(zaladowaneItemy);

        // The "firstRun" key makes this block run once per save: it sets "lvl" to 1 and gives
        // every loaded item a "<name>_count" of 500.
        if (!PlayerPrefs.HasKey("firstRun"))
        {
            PlayerPrefs.SetInt("lvl", 1);
            foreach (GameObject x in itemy)
            {
                PlayerPrefs.SetInt(x.name + "_count", 500);
            }
            PlayerPrefs.SetInt("firstRun", 1);
        }

        for (int i = 0; i < itemy.Count; i++)
        {
            // Only items with a saved count key are placed in a table.
            if(PlayerPrefs.HasKey(itemy[i].name + "_count") == true)
            {
                var tempItem = Instantiate(itemy[i], Vector3.zero, Quaternion.identity);
                // Items whose tag contains "klocek" go to tabelaItemow2, all others to
                // tabelaItemow1.
                if (tempItem.tag.Contains("klocek"))
                {
                    for (int j = 0; j < tabelaItemow2.childCount; j++)
                    {
                        // Each table child's first child is a slot, and a slot counts as free when
                        // it has no children; the item goes into the first free one.
                        if(tabelaItemow2.GetChild(j).GetChild(0).childCount == 0)
                        {
                            tempItem.transform.SetParent(tabelaItemow2.GetChild(j).GetChild(0));
                            tempItem.transform.localPosition = Vector3.zero;
                            tempItem.transform.localScale = new Vector3(2, 2);
                            break;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < tabelaItemow1.childCount; j++)
                    {
                        if (tabelaItemow1.GetChild(j).GetChild(0).childCount == 0)
                        {
                            tempItem.transform.SetParent(tabelaItemow1.GetChild(j).GetChild(0));
                            tempItem.transform.localPosition = Vector3.zero;
                            tempItem.transform.localScale = new Vector3(2, 2);
                            break;
                        }
                    }
                }
            }
            

            
        }
    }

    /// <summary>
    /// cyfra must be a valid index of wszystkieDzwieki; a value past its end throws when the array
    /// is indexed.
    /// </summary>
    public void wlaczDzwiek(int cyfra)
    {
        zrodloDzwieku.PlayOneShot(wszystkieDzwieki[cyfra], 1f);
    }

    public void wylaczTabeleWyboruBroni()
    {
        // Hides the weapon table after 0.15 seconds instead of at once.
        Invoke("wylaczTabeleWyboruBroni2", 0.15f);
    }

    private void wylaczTabeleWyboruBroni2()
    {
        tabelaWyboruBroni.SetActive(false);
    }

    public void zatrzymajDzwiek()
    {
        zrodloDzwieku.Stop();
    }

    /// <summary>
    /// Only stores the requested weapon index and raises zmieniamBron in dane for other code to act
    /// on.
    /// </summary>
    public void zmienBron(int i)
    {
        dane.bronDoAkywacji = i;
        dane.zmieniamBron = true;
    }

    public void strzelaBool(bool x)
    {
        dane.strzela = x;
    }

    /// <summary>
    /// Every weapon object is hidden first, so exactly one stays active at the end, or none for
    /// "dlon", which returns before any display update and keeps the previous ammo text and icon.
    /// </summary>
    public void ustawBron(string bron)
    {
        foreach (Transform n in wszystkieBronieGracza)
        {
            n.gameObject.SetActive(false);
        }
        dane.nazwaAktualnejBroni = bron;
        if (bron == "dlon")
        {
            return;
        }
        if (bron == "pistolet")
        {
            ammoImg.sprite = ammoSprite[0];
            // Two-part weapons show both saved counts, e.g. "20/80" for the pistol on a new save.
            ammoCount.text = PlayerPrefs.GetInt("ammoPistolet_m").ToString() + "/" + PlayerPrefs.GetInt("ammoPistolet_k").ToString();
        }
        if (bron == "shotgun")
        {
            ammoImg.sprite = ammoSprite[1];
            ammoCount.text = PlayerPrefs.GetInt("ammoShotgun_m").ToString() + "/" + PlayerPrefs.GetInt("ammoShotgun_k").ToString();
        }
        if (bron == "m16")
        {
            ammoImg.sprite = ammoSprite[2];
            ammoCount.text = PlayerPrefs.GetInt("ammoM16_m").ToString() + "/" + PlayerPrefs.GetInt("ammoM16_k").ToString();
        }
        if (bron == "minigun")
        {
            ammoImg.sprite = ammoSprite[3];
            ammoCount.text = PlayerPrefs.GetInt("ammoMinigun_m").ToString() + "/" + PlayerPrefs.GetInt("ammoMinigun_k").ToString();
        }
        if (bron == "tesla")
        {
            ammoImg.sprite = ammoSprite[4];
            ammoCount.text = PlayerPrefs.GetInt("ammoTesla_m").ToString();
        }
        if (bron == "topor")
        {
            // Weapons without ammo keys show an infinity sign instead of a count.
            ammoCount.text = "∞";
            ammoImg.sprite = ammoSprite[5];
        }
        if (bron == "trucizna")
        {
            ammoImg.sprite = ammoSprite[6];
            ammoCount.text = PlayerPrefs.GetInt("ammoTrucizna_m").ToString();
        }
        if (bron == "miotacz")
        {
            ammoImg.sprite = ammoSprite[7];
            ammoCount.text = PlayerPrefs.GetInt("ammoMiotacz_m").ToString();
        }
        if (bron == "noz")
        {
            ammoImg.sprite = ammoSprite[8];
            ammoCount.text = PlayerPrefs.GetInt("ammoNoz_m").ToString();
        }
        if (bron == "pila")
        {
            ammoCount.text = "∞";
            ammoImg.sprite = ammoSprite[9];
        }
        if (bron == "koktajl")
        {
            ammoImg.sprite = ammoSprite[10];
            ammoCount.text = PlayerPrefs.GetInt("ammoKoktajl_m").ToString();
        }
        if (bron == "katana")
        {
            ammoCount.text = "∞";
            ammoImg.sprite = ammoSprite[11];
        }
        if (bron == "c4")
        {
            ammoImg.sprite = ammoSprite[12];
            ammoCount.text = PlayerPrefs.GetInt("ammoC4_m").ToString();
        }
        if (bron == "granat")
        {
            ammoImg.sprite = ammoSprite[13];
            ammoCount.text = PlayerPrefs.GetInt("ammoGranat_m").ToString();
        }
        if (bron == "bazooka")
        {
            ammoImg.sprite = ammoSprite[14];
            ammoCount.text = PlayerPrefs.GetInt("ammoBazooka_m").ToString();
        }
        // bron must match a child name of wszystkieBronieGracza; Find returns null otherwise and
        // reading gameObject throws.
        var wybranaBron = wszystkieBronieGracza.Find(bron).gameObject;
        wybranaBron.SetActive(true);
        if (wybranaBron.transform.childCount != 0)
        {
            // The weapon's first child is taken as its particle effect; a weapon with no children
            // leaves efektBroni null.
            dane.efektBroni = wybranaBron.transform.GetChild(0).GetComponent<ParticleSystem>();
        }
        else
        {
            dane.efektBroni = null;
        }
    }
    /// <summary>
    /// Stores the price and updates the buy button through dane; this must run before kupAmmo so
    /// the right price is deducted.
    /// </summary>
    public void sprawdzCzyGraczMaWystarczajacoDuzoMonet (int monety)
    {
        dane.sprawdzCzyMamMonety(monety);
    }

    /// <summary>
    /// Chooses which weapon's ammo kupAmmo will refill; names kupAmmo does not know make the
    /// purchase do nothing.
    /// </summary>
    public void amunicjeDoJakiejBroniChceKupic(string nazwa)
    {
        dane.nazwaNabojuDoKupna = nazwa;
    }

    public void kupAmmo()
    {
        dane.kupAmmo();
    }

    public void koniecGryLvl()
    {
        // The two-second delay gives the death animation and screen fade started in hpGracza time
        // to play before the menu loads.
        Invoke("resetujLvl", 2f);
    }

    public void resetujLvl()
    {
        SceneManager.LoadScene("Menu");
    }
}
