/*
 * Sets up the child spawn points from the saved level. The enemy kind listed for PlayerPrefs "lvl"
 * picks a unit type for every child, and when lvlBased is on, five more unit slots are shared out
 * across the children.
 */
using UnityEngine;

public class lvlBasedScript : MonoBehaviour {

    public enum enemies
    {
        MC_Skins,
        Czolgi,
        Helikoptery,
        Bombowce,
        Wyrzutnie_rakiet,
        Pokemony
    }
    public bool lvlBased;
    private spawnPoint sp;
    public enemies[] enemiesOnLevels;
	// Use this for initialization
	void Start () {
        for (int i = 0; i< transform.childCount; i++)
        {
            spawnPoint.rodzajJednostki wybor = spawnPoint.rodzajJednostki.MCSkins1;
            sp = transform.GetChild(i).GetComponent<spawnPoint>();
            // GetInt returns 0 when "lvl" is not saved, and the value must be a valid index into
            // enemiesOnLevels; every child must carry a spawnPoint.
            switch(enemiesOnLevels[PlayerPrefs.GetInt("lvl")])
            {
                case enemies.MC_Skins:
                    // Random.Range(0, 4) gives 0 to 3, so each spawn point draws its own type from
                    // MCSkins1 to MCSkins4; Pokemony draws from Pokemon1 to Pokemon4 (9 to 12).
                    wybor = (spawnPoint.rodzajJednostki)Random.Range(0, 4);
                    break;
                case enemies.Pokemony:
                    wybor = (spawnPoint.rodzajJednostki)Random.Range(9, 13);
                    break;
                case enemies.Wyrzutnie_rakiet:
                    wybor = spawnPoint.rodzajJednostki.WyrzutnieRakiet;
                    break;
                case enemies.Bombowce:
                    wybor = spawnPoint.rodzajJednostki.Bombowce;
                    break;
                case enemies.Helikoptery:
                    wybor = spawnPoint.rodzajJednostki.Helikoptery;
                    break;
                case enemies.Czolgi:
                    wybor = spawnPoint.rodzajJednostki.Czolgi;
                    break;               
            }
            sp.wyborJednostki = wybor;
        }
        if(lvlBased)
        {
            // The five extra slots go out in child order and wrap around; with three children the
            // counts rise by 2, 2 and 1.
            int suma = 5;
            int dodane = 0;
            while (dodane < suma)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    sp = transform.GetChild(i).GetComponent<spawnPoint>();
                    sp.maxIloscJednostek++;
                    dodane++;
                    if (dodane == suma)
                        break;
                }
            }
        }

    }
}
