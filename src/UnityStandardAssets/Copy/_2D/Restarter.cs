/*
 * Reloads the active scene by name when a Player-tagged 2D collider enters this trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandardAssets.Copy._2D
{
    public class Restarter : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Player")
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        }
    }
}
