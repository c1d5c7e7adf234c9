/*
 * Shows the saved count under this object's tag plus "_count", and aktualnij lowers that saved
 * count by one and shows the new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class loadDataItemu : MonoBehaviour
{
    public Text txt;

    private void Start()
    {
        int wartosc = PlayerPrefs.GetInt(transform.tag + "_count");
        txt.text = wartosc.ToString();
    }

    public void aktualnij()
    {
        int wartosc = PlayerPrefs.GetInt(transform.tag + "_count") - 1;
        PlayerPrefs.SetInt(transform.tag + "_count", wartosc);
        txt.text = wartosc.ToString();
    }
}
