/*
 * Sets up the multiplayer level's HUD, shop and weapon state and keeps them in step with
 * PlayerPrefs and the shared globalData.dane object. Start seeds coins, ammo and item counts on a
 * first run, then places the item prefabs into the item tables. ustawBron equips a weapon,
 * refreshes the ammo display, and sets the name that OnPhotonSerializeView sends so other clients
 * show the same weapon. Buying ammo needs three calls in order:
 * sprawdzCzyGraczMaWystarczajacoDuzoMonet stores the price, amunicjeDoJakiejBroniChceKupic stores
 * the weapon, and kupAmmo refills that weapon's ammo, charges the stored price and re-equips the
 * weapon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class instalujDaneMulti : MonoBehaviour
{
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

    public AudioSource zrodloDzwieku;
    public List<GameObject> itemy = new List<GameObject>();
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
    public Transform tabelaItemow1, tabelaItemow2, tabelaItemow3, tabelaItemowDolna;

    public string nazwaWybranejBroni;
    public GameObject chat;
    public Text buyText;

    private string nazwaNabojuDoKupna;
    private int ilePotrzebujeMonetDoKupna;

    private GameObject[] zaladowaneItemy;

    private void Start()
    {
        // mainCharacterCtrl.FixedUpdate reads this threshold from dane, so it must be set before
        // the player's first physics step.
        globalData.dane.ponizejPowierzchni = ponizejPowierchni;
        // monety
        if (PlayerPrefs.HasKey("monety"))
        {
            globalData.dane.monetyWartosc = PlayerPrefs.GetInt("monety");
            monety.text = "x" + globalData.dane.monetyWartosc.ToString();
        }
        else
        {
            // Seeding depends only on the "monety" key, so the ammo defaults below are written
            // just once, when no coin value has been saved yet. The "_m" and "_k" values are the
            // same ones kupAmmo writes back on a purchase.
            PlayerPrefs.SetInt("monety", 1000);
            globalData.dane.monetyWartosc = PlayerPrefs.GetInt("monety");
            monety.text = "x" + globalData.dane.monetyWartosc.ToString();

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

        zaladowaneItemy = Resources.LoadAll<GameObject>("szescianyDoTabeli");
        itemy.AddRange(zaladowaneItemy);

        // This flag is separate from the "monety" key, so item counts are seeded once even if
        // coins were saved earlier. Every loaded prefab gets a "<name>_count" key of 500.
        if (!PlayerPrefs.HasKey("firstRun"))
        {
            foreach (var x in itemy)
            {
                PlayerPrefs.SetInt(x.name + "_count", 500);
            }

            PlayerPrefs.SetInt("firstRun", 1);
        }

        for (int i = 0; i < itemy.Count; i++)
        {
            // Only prefabs that have a saved count are placed. Each one goes into the first slot
            // whose first child is still empty: items whose tag contains "klocek" go into
            // tabelaItemow2 and all others into tabelaItemow1. If every slot is full, the instance
            // stays unparented at the world origin.
            if (PlayerPrefs.HasKey(itemy[i].name + "_count"))
            {
                GameObject tempItem = Instantiate(itemy[i], Vector3.zero, Quaternion.identity);

                if (tempItem.tag.Contains("klocek"))
                {
                    for (int j = 0; j < tabelaItemow2.childCount; j++)
                    {
                        if (tabelaItemow2.GetChild(j).GetChild(0).childCount == 0)
                        {
                            tempItem.transform.SetParent(tabelaItemow2.GetChild(j).GetChild(0));
                            tempItem.transform.localPosition = Vector3.zero;
                            tempItem.transform.localScale = new Vector3(2f, 2f);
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
                            tempItem.transform.localScale = new Vector3(2f, 2f);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends the local weapon name and, on other clients, turns on the matching child under
    /// wszystkieBronieGracza. A name that matches no child ("dlon", bare hands) leaves all off.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The same ref call serves both directions: the owner writes the field and remote copies
        // overwrite it with the received name.
        if (stream.isWriting)
        {
            stream.Serialize(ref nazwaWybranejBroni);
        }
        else
        {
            stream.Serialize(ref nazwaWybranejBroni);

            foreach (Transform item in wszystkieBronieGracza)
            {
                item.gameObject.SetActive(false);
            }

            Transform bron = wszystkieBronieGracza.Find(nazwaWybranejBroni);
            if (bron != null)
            {
                bron.gameObject.SetActive(true);
            }
        }
    }

    public void wlaczDzwiek(int cyfra)
    {
        // cyfra must be a valid index into wszystkieDzwieki, which is set in the inspector.
        zrodloDzwieku.PlayOneShot(wszystkieDzwieki[cyfra]);
    }

    public void wylaczTabeleWyboruBroni()
    {
        // Invoke looks up the method by its string name, so renaming wylaczTabeleWyboruBroni2
        // stops the table from closing without any compile error. The 0.15 s delay runs before the
        // table is hidden and the chat is shown.
        Invoke("wylaczTabeleWyboruBroni2", 0.15f);
    }

    void wylaczTabeleWyboruBroni2()
    {
        tabelaWyboruBroni.SetActive(false);
        chat.SetActive(true);
    }

    public void zatrzymajDzwiek()
    {
        zrodloDzwieku.Stop();
    }

    /// <summary>
    /// Turns off all weapons, stores the name for network sync and in dane for strzelajZbroniMulti,
    /// refreshes the ammo HUD, and turns on the child of the same name. "dlon" returns early, so
    /// no weapon object is activated and efektBroni is left unchanged.
    /// </summary>
    public void ustawBron(string bron)
    {
        foreach (Transform item in wszystkieBronieGracza)
        {
            item.gameObject.SetActive(false);
        }

        nazwaWybranejBroni = bron;
        globalData.dane.nazwaAktualnejBroni = bron;

        if (bron == "dlon")
        {
            return;
        }
        else if (bron == "pistolet")
        {
            // Each weapon uses a fixed index into ammoSprite, from 0 for "pistolet" to 14 for
            // "bazooka", so the array order must match these branches. Weapons with two saved
            // counters show "m/k", for example "20/80" right after seeding.
            ammoImg.sprite = ammoSprite[0];
            ammoCount.text = PlayerPrefs.GetInt("ammoPistolet_m").ToString() + "/" + PlayerPrefs.GetInt("ammoPistolet_k").ToString();
        }
        else if (bron == "shotgun")
        {
            ammoImg.sprite = ammoSprite[1];
            ammoCount.text = PlayerPrefs.GetInt("ammoShotgun_m").ToString() + "/" + PlayerPrefs.GetInt("ammoShotgun_k").ToString();
        }
        else if (bron == "m16")
        {
            ammoImg.sprite = ammoSprite[2];
            ammoCount.text = PlayerPrefs.GetInt("ammoM16_m").ToString() + "/" + PlayerPrefs.GetInt("ammoM16_k").ToString();
        }
        else if (bron == "minigun")
        {
            ammoImg.sprite = ammoSprite[3];
            ammoCount.text = PlayerPrefs.GetInt("ammoMinigun_m").ToString() + "/" + PlayerPrefs.GetInt("ammoMinigun_k").ToString();
        }
        else if (bron == "tesla")
        {
            ammoImg.sprite = ammoSprite[4];
            ammoCount.text = PlayerPrefs.GetInt("ammoTesla_m").ToString();
        }
        else if (bron == "topor")
        {
            // "topor", "pila" and "katana" have no ammo keys, so they show an infinity sign
            // instead of a count.
            ammoCount.text = "∞";
            ammoImg.sprite = ammoSprite[5];
        }
        else if (bron == "trucizna")
        {
            ammoImg.sprite = ammoSprite[6];
            ammoCount.text = PlayerPrefs.GetInt("ammoTrucizna_m").ToString();
        }
        else if (bron == "miotacz")
        {
            ammoImg.sprite = ammoSprite[7];
            ammoCount.text = PlayerPrefs.GetInt("ammoMiotacz_m").ToString();
        }
        else if (bron == "noz")
        {
            ammoImg.sprite = ammoSprite[8];
            ammoCount.text = PlayerPrefs.GetInt("ammoNoz_m").ToString();
        }
        else if (bron == "pila")
        {
            ammoCount.text = "∞";
            ammoImg.sprite = ammoSprite[9];
        }
        else if (bron == "koktajl")
        {
            ammoImg.sprite = ammoSprite[10];
            ammoCount.text = PlayerPrefs.GetInt("ammoKoktajl_m").ToString();
        }
        else if (bron == "katana")
        {
            ammoCount.text = "∞";
            ammoImg.sprite = ammoSprite[11];
        }
        else if (bron == "c4")
        {
            ammoImg.sprite = ammoSprite[12];
            ammoCount.text = PlayerPrefs.GetInt("ammoC4_m").ToString();
        }
        else if (bron == "granat")
        {
            ammoImg.sprite = ammoSprite[13];
            ammoCount.text = PlayerPrefs.GetInt("ammoGranat_m").ToString();
        }
        else if (bron == "bazooka")
        {
            ammoImg.sprite = ammoSprite[14];
            ammoCount.text = PlayerPrefs.GetInt("ammoBazooka_m").ToString();
        }

        // A child whose name exactly matches bron must exist under wszystkieBronieGracza for every
        // name except "dlon".
        GameObject wybranaBron = wszystkieBronieGracza.Find(bron).gameObject;
        wybranaBron.SetActive(true);

        if (wybranaBron.transform.childCount != 0)
        {
            // The weapon's first child supplies the particle effect, and the result is null if
            // that child has no ParticleSystem. A weapon with no children clears any effect left
            // over from the previous weapon.
            globalData.dane.efektBroni = wybranaBron.transform.GetChild(0).GetComponent<ParticleSystem>();
        }
        else
        {
            globalData.dane.efektBroni = null;
        }
    }

    public void sprawdzCzyGraczMaWystarczajacoDuzoMonet(int monety)
    {
        // The price is kept for odejmnijMonety, which kupAmmo calls later. It is checked against
        // the saved coins, not dane.monetyWartosc. Example: with 1000 coins a price of 150 enables
        // BUY, and a price of 1200 disables the button and shows "NO\nCASH". A price equal to the
        // coins held is allowed.
        ilePotrzebujeMonetDoKupna = monety;

        cenaAmmoText.text = "x" + monety.ToString();

        int coPosiada = PlayerPrefs.GetInt("monety");

        if (coPosiada < monety)
        {
            buyAmmoBtn.interactable = false;
            buyText.text = "NO\nCASH";
        }
        else
        {
            buyAmmoBtn.interactable = true;
            buyText.text = "BUY";
        }
    }

    public void amunicjeDoJakiejBroniChceKupic(string nazwa)
    {
        nazwaNabojuDoKupna = nazwa;
    }

    public void kupAmmo()
    {
        // A purchase sets the counters back to their seeded values rather than adding to them.
        if (nazwaNabojuDoKupna == "pistolet")
        {
            PlayerPrefs.SetInt("ammoPistolet_m", 20);
            PlayerPrefs.SetInt("ammoPistolet_k", 80);
        }
        else if (nazwaNabojuDoKupna == "shotgun")
        {
            PlayerPrefs.SetInt("ammoShotgun_m", 7);
            PlayerPrefs.SetInt("ammoShotgun_k", 98);
        }
        else if (nazwaNabojuDoKupna == "m16")
        {
            PlayerPrefs.SetInt("ammoM16_m", 30);
            PlayerPrefs.SetInt("ammoM16_k", 90);
        }
        else if (nazwaNabojuDoKupna == "minigun")
        {
            PlayerPrefs.SetInt("ammoMinigun_m", 100);
            PlayerPrefs.SetInt("ammoMinigun_k", 100);
        }
        else if (nazwaNabojuDoKupna == "tesla")
        {
            PlayerPrefs.SetInt("ammoTesla_m", 100);
        }
        else if (nazwaNabojuDoKupna == "trucizna")
        {
            PlayerPrefs.SetInt("ammoTrucizna_m", 100);
        }
        else if (nazwaNabojuDoKupna == "miotacz")
        {
            PlayerPrefs.SetInt("ammoMiotacz_m", 10);
        }
        else if (nazwaNabojuDoKupna == "noz")
        {
            PlayerPrefs.SetInt("ammoNoz_m", 10);
        }
        else if (nazwaNabojuDoKupna == "koktajl")
        {
            PlayerPrefs.SetInt("ammoKoktajl_m", 100);
        }
        else if (nazwaNabojuDoKupna == "c4")
        {
            PlayerPrefs.SetInt("ammoC4_m", 100);
        }
        else if (nazwaNabojuDoKupna == "granat")
        {
            PlayerPrefs.SetInt("ammoGranat_m", 100);
        }
        else if (nazwaNabojuDoKupna == "bazooka")
        {
            PlayerPrefs.SetInt("ammoBazooka_m", 100);
        }
        else
        {
            // Names with no ammo keys, such as "topor", "katana" or "dlon", end here without
            // charging any coins.
            return;
        }

        odejmnijMonety();
        // Re-equipping the bought weapon refreshes the HUD count and makes it the active weapon.
        ustawBron(nazwaNabojuDoKupna);
    }

    public void koniecGryLvl()
    {
        // Waits 2 s, then loads the "stats" scene through resetujLvl.
        Invoke("resetujLvl", 2f);
    }

    public void resetujLvl()
    {
        SceneManager.LoadScene("stats");
    }

    void odejmnijMonety()
    {
        // The last price stored by sprawdzCzyGraczMaWystarczajacoDuzoMonet is subtracted from the
        // saved coins. For example, 1000 − 150 saves 850 and shows "x850". dane.monetyWartosc is
        // not changed here.
        int _monety = PlayerPrefs.GetInt("monety");
        _monety -= ilePotrzebujeMonetDoKupna;
        PlayerPrefs.SetInt("monety", _monety);
        monety.text = "x" + _monety.ToString();
    }
}
