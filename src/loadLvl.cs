/*
 * Leaves the Photon session and loads the scene at build index 0 whenever load is called.
 */
using UnityEngine;

public class loadLvl : MonoBehaviour {

	public void load()
	{
		PhotonNetwork.Disconnect();
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
	}
}
