/*
 * A coin pickup that removes itself after 15 seconds unless a player touches it first.
 */
using UnityEngine;

public class zbieranieCtrl : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
       
        Invoke("zniszcz", 15);
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player")
        {
            // A Player touch adds one to the stored coinsEarned count, then reports the coin,
            // plays sound 14 and removes the pickup.
            PlayerPrefs.SetInt("coinsEarned", PlayerPrefs.GetInt("coinsEarned") + 1);

            globalData.dane.kolekcjaMonet(1);

            globalData.dane.gameCtrl.wlaczDzwiek(14);

            Destroy(gameObject);
        }
       
    }

    void zniszcz()
    {
        Destroy(gameObject);
    }
}
