/*
 * Holds the game state as static fields that instalujDane.Start fills at level load, and the
 * static methods that act on it. hpGracza applies health changes and ends the round at zero;
 * kolekcjaMonet adds coins and saves them to PlayerPrefs. Buying ammo takes three calls in order:
 * setting nazwaNabojuDoKupna, then sprawdzCzyMamMonety to store the price and enable or disable
 * the buy button, then kupAmmo to refill and charge.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace globalData
{
    public class dane
    {
        public static AudioClip[] wszystkieDzwieki;
        public static AudioSource glowneZrodloDzwieku = null;
        public static string nazwaAktualnejBroni;

        public static Animator animatorGlownejPostaci;

        /// <summary>
        /// Set to the level's instalujDane in its Start; hpGracza and kupAmmo call back into it for
        /// sounds, weapon display and round end.
        /// </summary>
        public static instalujDane gameCtrl;

        public static ParticleSystem efektBroni;

        public static GameObject postacGlowna;
        /// <summary>
        /// Set to 500 at each level start; hpGracza adds to it.
        /// </summary>
        public static int hpWartosc;
        public static int monetyWartosc;

        public static Text hp;
        public static Text monety;

        public static Animator efektKrwi;

        public static Animator koniecGryAnim;

        public static Button buyAmmoBtn;
        public static Text buyText;
        public static Text cenaAmmoText;
        public static Text ammoCount;

        /// <summary>
        /// Price stored by sprawdzCzyMamMonety and later subtracted by odejmnijMonety, so the check
        /// must run before a purchase.
        /// </summary>
        public static int ilePotrzebujeMonetDoKupna;
        public static string nazwaNabojuDoKupna;

        /// <summary>
        /// The max counts come from instalujDane's inspector values and the current counts are
        /// reset to 0 at each level start.
        /// </summary>
        public static int maxIloscZolnierzy = 0;
        public static int maxIloscZombie = 0;
        public static int maxIloscPolicji = 0;
        public static int maxIloscTerrorystow = 0;
        public static int maxIloscCzolgow = 0;
        public static int maxIloscHelikopterow = 0;
        public static int maxIloscBombowcow = 0;
        public static int maxIloscWyrzutni = 0;

        public static int aktualnaIloscZolnierzy = 0;
        public static int aktualnaIloscZombie = 0;
        public static int aktualnaIloscPolicji = 0;
        public static int aktualnaIloscTerrorystow = 0;
        public static int aktualnaIloscCzolgow = 0;
        public static int aktualnaIloscHelikopterow = 0;
        public static int aktualnaIloscBombowcow = 0;
        public static int aktualnaIloscWyrzutni = 0;

        public static int liczbaPunktow;
        public static poziomy funkcjaPoziomow;

        public static GameObject przeciaganyObiekt;
        public static bool moznaPrzeciagac = false;
        public static Transform tabelaItemow;
        public static Transform tabelaItemow2;
        public static Transform tabelaItemowDolna;
        public static float ponizejPowierzchni;

        public static GameObject stworzonyItem;
        public static GameObject obrotItemu;
        public static loadDataItemu ldi;

        public static bool strzela = false;
        public static bool zmieniamBron = false;
        public static int bronDoAkywacji;

        /// <summary>
        /// Negative wartosc deals damage; e.g. hpWartosc 500 and wartosc -20 leave 480 and show
        /// "480 HP".
        /// </summary>
        public static void hpGracza(int wartosc)
        {
            hpWartosc += wartosc;
            efektKrwi.Play("efektKrwiGraczaAnim");
            if (hpWartosc <= 0)
            { 
                // At zero or below the player's controller is disabled, the death camera and
                // animations start, and koniecGryLvl loads the menu scene two seconds later.
                mainCharacterCtrl mc = postacGlowna.GetComponent<mainCharacterCtrl>();
                mc.cameraDie.SetActive(true);
                mc.UIGry.SetActive(false);
                mc.enabled = false;
                hp.text = "0 HP";
                animatorGlownejPostaci.Play("die_anim");
                koniecGryAnim.Play("sciemniaObraz");
                gameCtrl.koniecGryLvl();
            }
            else
            {
                
                // Plays the clip at index 9 of the level's sound array for a non-fatal change.
                gameCtrl.wlaczDzwiek(9);
                hp.text = hpWartosc.ToString() + " HP";
            }
        }

        public static void kolekcjaMonet(int wartosc)
        {
            monetyWartosc += wartosc;
            monety.text = "x" + monetyWartosc.ToString();
            // The total is saved under "monety", the key that the buy check and the coin deduction
            // read.
            PlayerPrefs.SetInt("monety", monetyWartosc);
        }

        public static void sprawdzCzyMamMonety(int monety)
        {
            ilePotrzebujeMonetDoKupna = monety;
            cenaAmmoText.text = "x" + monety.ToString();
            // The balance comes from PlayerPrefs rather than monetyWartosc; e.g. a saved 50
            // against a price of 80 disables the button and shows "NO\nCASH".
            int hipergotowka = PlayerPrefs.GetInt("monety");

            if (hipergotowka < monety)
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

        /// <summary>
        /// No balance check happens here; the button state set by sprawdzCzyMamMonety is the only
        /// gate. Each known name resets its ammo keys to the same starting amounts instalujDane
        /// gives on a new save.
        /// </summary>
        public static void kupAmmo()
        {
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
                // An unknown name returns before any coins are taken or the weapon display
                // changes.
                return;
            }

            odejmnijMonety();
            // Refreshes the ammo display and activates the weapon whose ammo was bought.
            gameCtrl.ustawBron(nazwaNabojuDoKupna);
        }

        /// <summary>
        /// Reads the saved balance, subtracts the stored price and saves it back into PlayerPrefs
        /// and monetyWartosc; e.g. 1000 with a price of 200 leaves 800 and shows "x800".
        /// </summary>
        public static void odejmnijMonety()
        {
            int hipergotowka = PlayerPrefs.GetInt("monety");
            hipergotowka -= ilePotrzebujeMonetDoKupna;
            monetyWartosc = hipergotowka;
            PlayerPrefs.SetInt("monety", hipergotowka);
            monety.text = "x" + hipergotowka.ToString();
        }
    }
}
