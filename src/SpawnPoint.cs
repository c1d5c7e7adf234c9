/*
 * Spawns enemy units in front of this object on a repeating on/off timer and enforces two caps:
 * one per spawner and one per unit type, kept in globalData.dane. Start runs rozpocznijTworzenie,
 * which calls tworzJednostke at a fixed interval and schedules przestanTworzyc. przestanTworzyc
 * cancels that repeat and schedules rozpocznijTworzenie again, so the cycle repeats for the
 * object's lifetime. At each tick tworzJednostke draws a new spawn distance and checks both caps.
 * It then calls dodajDoPlanszy, which picks a prefab, places it with posDoStworzenia, links it
 * back to this spawner and raises the spawner's count.
 */
using UnityEngine;

public class spawnPoint : MonoBehaviour {
    /// <summary>
    /// Czolgi, Bombowce, Helikoptery and WyrzutnieRakiet each spawn a random prefab from their own
    /// index range. Each MCSkins and Pokemon value always spawns one fixed prefab.
    /// </summary>
    public enum rodzajJednostki {
        MCSkins1, MCSkins2, MCSkins3, MCSkins4, MCSkins5, Czolgi, Helikoptery, Bombowce, WyrzutnieRakiet,Pokemon1,Pokemon2,Pokemon3,Pokemon4,Pokemon5
    }
    public rodzajJednostki wyborJednostki;//Wybor rodzaju jednostki
    public GameObject gun;
    /// <summary>
    /// This is a prefab table read by index. Indexes 0-8 are machines, 9-13 MCSkins and 14-18
    /// Pokemon. Each prefab must carry a przeciwnikCtrl component, because every spawn writes to
    /// it.
    /// </summary>
    public GameObject[] wszystkieJednostki;
    public bool pokazJednostki;
    [Header("Odlegosc tworzonej jednostki od obiektu")]
    public float[] odlegoscMinMax = new float[2] {50,100};
    [HideInInspector]
    public int aktualnaIloscJednostek;
    /// <summary>
    /// These three values drive the on/off cycle, all in seconds. The first is the spawn interval,
    /// the second how long spawning stays on, and the third how long it stays off.
    /// </summary>
    public float coIleSekundTworzycPrzeciwnika =5;
    public float poTyluSekundachPrzestanTworzycJednostke =10;
    public float poTyluSekundachTworzDalejJednostke =5;
    [Header("----------------")]
    public int maxIloscJednostek = 1;
    /// <summary>
    /// tworzJednostke overwrites this at every tick before posDoStworzenia reads it, so the
    /// Inspector value is never used for placement.
    /// </summary>
    public float odlegoscTworzonejJednostkiOdObiektu = 50;//Podaj odlegosc od tego spawnPointa
    public Texture[] postacieTex;
    /// <summary>
    /// When true, every character uses postacieTex[wyborTeksturyZTablicyPostacieTex] instead of a
    /// random texture.
    /// </summary>
    public bool wybieramTekstureManualnie;
    public int wyborTeksturyZTablicyPostacieTex;


    void Start() {
        rozpocznijTworzenie();
    }

    void rozpocznijTworzenie() {
        // The first spawn comes 1 s after start. With the defaults 5/10/5, spawns happen at 1 s
        // and 6 s, stop at 10 s, restart at 15 s, spawn at 16 s and 21 s, and so on.
        InvokeRepeating("tworzJednostke", 1, coIleSekundTworzycPrzeciwnika);
        Invoke("przestanTworzyc", poTyluSekundachPrzestanTworzycJednostke);
    }

    void przestanTworzyc() {
        CancelInvoke("tworzJednostke");
        // Scheduling the restart here keeps the cycle going, because rozpocznijTworzenie schedules
        // the next stop in turn.
        Invoke("rozpocznijTworzenie", poTyluSekundachTworzDalejJednostke);
    }

    void tworzJednostke() {
        // Random.Range with floats can return either bound. The distance is redrawn at each tick,
        // even when both caps block the spawn.
        odlegoscTworzonejJednostkiOdObiektu = Random.Range(odlegoscMinMax[0], odlegoscMinMax[1]);
        // The per-spawner cap is checked first. Each case then also checks its global per-type
        // counter, and raises that counter only when a unit is actually added.
        if (aktualnaIloscJednostek < maxIloscJednostek) {//Czy można dodać nastepną jednosto do planszy
            switch (wyborJednostki) {
                case rodzajJednostki.Czolgi:
                    if (globalData.dane.aktualnaIloscCzolgow < globalData.dane.maxIloscCzolgow) {
                        // Random.Range with ints excludes max, so (0, 3) picks prefab 0, 1 or 2.
                        // Bombowce get 3-4, Helikoptery 5-6 and WyrzutnieRakiet 7-8.
                        dodajDoPlanszy(0, 3);
                        globalData.dane.aktualnaIloscCzolgow++;
                    }
                break;

                case rodzajJednostki.Bombowce:
                    if (globalData.dane.aktualnaIloscBombowcow < globalData.dane.maxIloscBombowcow) {
                        dodajDoPlanszy(3, 5);
                        globalData.dane.aktualnaIloscBombowcow++;
                    }
                break;

                case rodzajJednostki.Helikoptery:
                    if (globalData.dane.aktualnaIloscHelikopterow < globalData.dane.maxIloscHelikopterow) {
                        dodajDoPlanszy(5, 7);
                        globalData.dane.aktualnaIloscHelikopterow++;
                    }
                break;

                case rodzajJednostki.WyrzutnieRakiet:
                    if (globalData.dane.aktualnaIloscWyrzutni < globalData.dane.maxIloscWyrzutni) {
                        dodajDoPlanszy(7, 9);
                        globalData.dane.aktualnaIloscWyrzutni++;
                    }
                break;
                ///Tutaj w switchu zaczynają się poztacie 
                case rodzajJednostki.MCSkins1:
                // All MCSkins and Pokemon values share the Zombie counter. The range (2, 6) here
                // picks a texture index from 2 to 5, not a prefab index.
                if (globalData.dane.aktualnaIloscZombie < globalData.dane.maxIloscZombie) {
                    dodajDoPlanszy(2, 6, true);
                    globalData.dane.aktualnaIloscZombie++;
                }
                break;

                case rodzajJednostki.MCSkins2:
                if (globalData.dane.aktualnaIloscZombie < globalData.dane.maxIloscZombie) {
                    dodajDoPlanszy(2, 6, true);
                    globalData.dane.aktualnaIloscZombie++;
                }
                break;

                case rodzajJednostki.MCSkins3:
                if (globalData.dane.aktualnaIloscZombie < globalData.dane.maxIloscZombie) {
                    dodajDoPlanszy(2, 6, true);
                    globalData.dane.aktualnaIloscZombie++;
                }
                break;

                case rodzajJednostki.MCSkins4:
                if (globalData.dane.aktualnaIloscZombie < globalData.dane.maxIloscZombie) {
                    dodajDoPlanszy(2, 6, true);
                    globalData.dane.aktualnaIloscZombie++;
                }
                break;

                case rodzajJednostki.MCSkins5:
                if (globalData.dane.aktualnaIloscZombie < globalData.dane.maxIloscZombie) {
                    dodajDoPlanszy(2, 6, true);
                    globalData.dane.aktualnaIloscZombie++;
                }
                break;

                case rodzajJednostki.Pokemon1:
                if (globalData.dane.aktualnaIloscZombie < globalData.dane.maxIloscZombie) {
                    dodajDoPlanszy(2, 6, true);
                    globalData.dane.aktualnaIloscZombie++;
                }
                break;

                 case rodzajJednostki.Pokemon2:
                if (globalData.dane.aktualnaIloscZombie < globalData.dane.maxIloscZombie) {
                    dodajDoPlanszy(2, 6, true);
                    globalData.dane.aktualnaIloscZombie++;
                }
                break;

                 case rodzajJednostki.Pokemon3:
                if (globalData.dane.aktualnaIloscZombie < globalData.dane.maxIloscZombie) {
                    dodajDoPlanszy(2, 6, true);
                    globalData.dane.aktualnaIloscZombie++;
                }
                break;

                case rodzajJednostki.Pokemon4:
                if (globalData.dane.aktualnaIloscZombie < globalData.dane.maxIloscZombie) {
                    dodajDoPlanszy(2, 6, true);
                    globalData.dane.aktualnaIloscZombie++;
                }
                break;

                 case rodzajJednostki.Pokemon5:
                if (globalData.dane.aktualnaIloscZombie < globalData.dane.maxIloscZombie) {
                    dodajDoPlanszy(2, 6, true);
                    globalData.dane.aktualnaIloscZombie++;
                }
                break;
            }
        }
    }

    void dodajDoPlanszy(int min, int max,bool toJestPostac = false) {
        int eWylosowanaJednostka;
        // For characters the prefab comes from wyborJednostki, and min/max only choose the
        // texture.
        if (toJestPostac) {
            Vector3 pozycjaDoStworzenia = posDoStworzenia();
            if (!wybieramTekstureManualnie)
                eWylosowanaJednostka = Random.Range(min, max);
            else
                eWylosowanaJednostka = wyborTeksturyZTablicyPostacieTex;

            switch (this.wyborJednostki) {
                case rodzajJednostki.MCSkins1:
                    // MCSkins prefabs 9-13 need a Renderer on their root. Setting mainTexture
                    // through .material changes only this unit's own material instance, not the
                    // shared one.
                    var stworzonaJednostka = Instantiate(wszystkieJednostki[9], pozycjaDoStworzenia, Quaternion.identity);
                    Renderer rend = stworzonaJednostka.GetComponent<Renderer>();
                    stworzonaJednostka.GetComponent<przeciwnikCtrl>().sp = this;
                    rend.material.mainTexture = postacieTex[eWylosowanaJednostka];
                    break;

                case rodzajJednostki.MCSkins2:
                    var stworzonaJednostka1 = Instantiate(wszystkieJednostki[10], pozycjaDoStworzenia, Quaternion.identity);
                    Renderer rend1 = stworzonaJednostka1.GetComponent<Renderer>();
                    stworzonaJednostka1.GetComponent<przeciwnikCtrl>().sp = this;
                    rend1.material.mainTexture = postacieTex[eWylosowanaJednostka];
                    break;
                case rodzajJednostki.MCSkins3:
                    var stworzonaJednostka2 = Instantiate(wszystkieJednostki[11], pozycjaDoStworzenia, Quaternion.identity);
                    Renderer rend2 = stworzonaJednostka2.GetComponent<Renderer>();
                    stworzonaJednostka2.GetComponent<przeciwnikCtrl>().sp = this;
                    rend2.material.mainTexture = postacieTex[eWylosowanaJednostka];
                    break;
                case rodzajJednostki.MCSkins4:
                    var stworzonaJednostka3 = Instantiate(wszystkieJednostki[12], pozycjaDoStworzenia, Quaternion.identity);
                    Renderer rend3 = stworzonaJednostka3.GetComponent<Renderer>();
                    stworzonaJednostka3.GetComponent<przeciwnikCtrl>().sp = this;
                    rend3.material.mainTexture = postacieTex[eWylosowanaJednostka];
                    break;
                case rodzajJednostki.MCSkins5:
                    var stworzonaJednostka4 = Instantiate(wszystkieJednostki[13], pozycjaDoStworzenia, Quaternion.identity);
                    Renderer rend4 = stworzonaJednostka4.GetComponent<Renderer>();
                    stworzonaJednostka4.GetComponent<przeciwnikCtrl>().sp = this;
                    rend4.material.mainTexture = postacieTex[eWylosowanaJednostka];
                    break;
                case rodzajJednostki.Pokemon1:
                    // Pokemon prefabs 14-18 keep their own material. The drawn texture index is
                    // not used for them.
                    var stworzonaJednostka5 = Instantiate(wszystkieJednostki[14], pozycjaDoStworzenia, Quaternion.identity);
                    stworzonaJednostka5.GetComponent<przeciwnikCtrl>().sp = this;
                    break;
                case rodzajJednostki.Pokemon2:
                    var stworzonaJednostka6 = Instantiate(wszystkieJednostki[15], pozycjaDoStworzenia, Quaternion.identity);
                    stworzonaJednostka6.GetComponent<przeciwnikCtrl>().sp = this;
                    break;
                case rodzajJednostki.Pokemon3:
                    var stworzonaJednostka7 = Instantiate(wszystkieJednostki[16], pozycjaDoStworzenia, Quaternion.identity);
                    stworzonaJednostka7.GetComponent<przeciwnikCtrl>().sp = this;
                    break;
                case rodzajJednostki.Pokemon4:
                    var stworzonaJednostka8 = Instantiate(wszystkieJednostki[17], pozycjaDoStworzenia, Quaternion.identity);
                    stworzonaJednostka8.GetComponent<przeciwnikCtrl>().sp = this;
                    break;
                case rodzajJednostki.Pokemon5:
                    var stworzonaJednostka9 = Instantiate(wszystkieJednostki[18], pozycjaDoStworzenia, Quaternion.identity);
                    stworzonaJednostka9.GetComponent<przeciwnikCtrl>().sp = this;
                    break;
            }
        }
        else {
            // For machines, the random index chooses the prefab directly from wszystkieJednostki.
            eWylosowanaJednostka = Random.Range(min, max);

            Vector3 pozycjaDoStworzenia = posDoStworzenia();
            var stworzonaJednostka = Instantiate(wszystkieJednostki[eWylosowanaJednostka], pozycjaDoStworzenia, Quaternion.identity);
            // Every spawned unit is given a reference back to this spawner through
            // przeciwnikCtrl.sp.
            stworzonaJednostka.GetComponent<przeciwnikCtrl>().sp = this;
        }
        // This runs for every call, in both branches, so the per-spawner count never depends on
        // unit type.
        aktualnaIloscJednostek++;
    }

    Vector3 posDoStworzenia() {
        // The spawner's own height is dropped (y = 0), and the point is pushed along its local
        // forward axis. For example, a spawner at (10, 7, 20) facing world +X with distance 60
        // gives (70, 0, 20).
        Vector3 stworzonaPozycja = new Vector3(transform.position.x, 0, transform.position.z) + transform.TransformDirection(Vector3.forward) * odlegoscTworzonejJednostkiOdObiektu;
        return stworzonaPozycja;
    }
}
