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
            int am = 0;
            sp = transform.GetChild(i).GetComponent<spawnPoint>();
            // GetInt returns 0 when "lvl" is not saved, and the value must be a valid index into
            // enemiesOnLevels; every child must carry a spawnPoint.
            switch(enemiesOnLevels[PlayerPrefs.GetInt("lvl")])
            {
                case enemies.MC_Skins:
                    // Random.Range(0, 4) gives 0 to 3, so each spawn point draws its own type from
                    // the first four values; Pokemony draws from 9 to 12.
                    am = Random.Range(0, 4);
                    break;
                case enemies.Pokemony:
                    am = Random.Range(9, 13);
                    break;
                case enemies.Wyrzutnie_rakiet:
                    am = 8;
                    break;
                case enemies.Bombowce:
                    am = 7;
                    break;
                case enemies.Helikoptery:
                    am = 6;
                    break;
                case enemies.Czolgi:
                    am = 5;
                    break;               
            }
            // am is cast straight to spawnPoint.rodzajJednostki, so these numbers are that enum's
            // underlying values.
            sp.wyborJednostki = (spawnPoint.rodzajJednostki)am;
        }
        if(lvlBased)
        {
            // The five extra slots go out in child order and wrap around; with three children the
            // counts rise by 2, 2 and 1.
            int suma = 5;
            int one = 0;
            while (one < suma)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    sp = transform.GetChild(i).GetComponent<spawnPoint>();
                    sp.maxIloscJednostek++;
                    one++;
                    if (one == suma)
                        break;
                }
            }
        }

    }
}
