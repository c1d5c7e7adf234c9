/*
 * Switches the weapon table, shop, inventory and player list panels so that, through these
 * methods, only one of them is open at a time. Each public method first closes the other panels
 * and restores chat, then flips its own panel. Opening any panel hides chat. The inventory also
 * toggles globalData.dane.moznaPrzeciagac and the touch pad, and the player list is rebuilt from
 * PhotonNetwork.playerList each time it opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class wlaczLubWylaczTabeleBroni : Photon.PunBehaviour
{
	public GameObject tabela;

	public GameObject tabelaSklepu;
	public GameObject tabelaInwentarza;

	public GameObject touchPad;

	public GameObject chat;
	public GameObject chatCd;

	public GameObject listaGraczy;

	public Transform siatkaListyGraczy;

    public void wlaczLubWylacz()
	{
		if (tabelaSklepu.activeInHierarchy)
		{
			tabelaSklepu.SetActive(false);

			// The full chat returns only when chatCd sits at a local x of exactly -90; in any
			// other position only chatCd is shown again.
			if (chat != null && chatCd.transform.localPosition.x == -90)
			{
				chat.SetActive(true);
				chatCd.SetActive(true);
			}
			else
			{
				chatCd.SetActive(true);
			}

			listaGraczy.SetActive(false);
		}
		if (tabelaInwentarza.activeInHierarchy)
		{
			tabelaInwentarza.SetActive(false);

			// Closing the inventory turns off dragging and brings the touch pad back; opening it
			// does the reverse.
			globalData.dane.moznaPrzeciagac = false;

			touchPad.SetActive(true);

			if (chat != null && chatCd.transform.localPosition.x == -90)
			{
				chat.SetActive(true);
				chatCd.SetActive(true);
			}
			else
			{
				chatCd.SetActive(true);
			}
		}

		// This runs after the other panels are closed, so it decides only whether the weapon table
		// itself opens or closes.
		if (tabela.activeInHierarchy)
		{
			tabela.SetActive(false);

			if (chat != null && chatCd.transform.localPosition.x == -90)
			{
				chat.SetActive(true);
				chatCd.SetActive(true);
			}
			else
			{
				chatCd.SetActive(true);
			}
		}
		else
		{
			tabela.SetActive(true);

			if (chat != null)
			{
				chat.SetActive(false);
				chatCd.SetActive(false);
			}

			listaGraczy.SetActive(false);
		}
	}

	public void wlaczLubWylaczSklep()
	{
		if (tabela.activeInHierarchy)
		{
			tabela.SetActive(false);

			if (chat != null && chatCd.transform.localPosition.x == -90)
			{
				chat.SetActive(true);
				chatCd.SetActive(true);
			}
			else
			{
				chatCd.SetActive(true);
			}
		}
		if (tabelaInwentarza.activeInHierarchy)
		{
			tabelaInwentarza.SetActive(false);

			globalData.dane.moznaPrzeciagac = false;

			touchPad.SetActive(true);

			if (chat != null && chatCd.transform.localPosition.x == -90)
			{
				chat.SetActive(true);
				chatCd.SetActive(true);
			}
			else
			{
				chatCd.SetActive(true);
			}
		}

		if (tabelaSklepu.activeInHierarchy)
		{
			tabelaSklepu.SetActive(false);

			if (chat != null && chatCd.transform.localPosition.x == -90)
			{
				chat.SetActive(true);
				chatCd.SetActive(true);
			}
			else
			{
				chatCd.SetActive(true);
			}
		}
		else
		{
			tabelaSklepu.SetActive(true);

			if (chat != null)
			{
				chat.SetActive(false);
				chatCd.SetActive(false);
			}

			listaGraczy.SetActive(false);
		}
	}


	public void wlaczLubWylaczInwnetarz()
	{
		if (tabelaSklepu.activeInHierarchy)
		{
			tabelaSklepu.SetActive(false);

			if (chat != null && chatCd.transform.localPosition.x == -90)
			{
				chat.SetActive(true);
				chatCd.SetActive(true);
			}
			else
			{
				chatCd.SetActive(true);
			}
		}
		if (tabela.activeInHierarchy)
		{
			tabela.SetActive(false);

			if (chat != null && chatCd.transform.localPosition.x == -90)
			{
				chat.SetActive(true);
				chatCd.SetActive(true);
			}
			else
			{
				chatCd.SetActive(true);
			}
		}

		if (tabelaInwentarza.activeInHierarchy)
		{
			tabelaInwentarza.SetActive(false);

			globalData.dane.moznaPrzeciagac = false;

			touchPad.SetActive(true);

			if (chat != null && chatCd.transform.localPosition.x == -90)
			{
				chat.SetActive(true);
				chatCd.SetActive(true);
			}
			else
			{
				chatCd.SetActive(true);
			}
		}
		else
		{
			tabelaInwentarza.SetActive(true);

			globalData.dane.moznaPrzeciagac = true;

			touchPad.SetActive(false);

			if (chat != null)
			{
				chat.SetActive(false);
				chatCd.SetActive(false);
			}

			listaGraczy.SetActive(false);
		}
	}


	/// <summary>
	/// Closing the list restores chat and hides the inventory and weapon table. Opening it hides
	/// every other panel and rebuilds the rows.
	/// </summary>
	public void wlaczLubWylaczListeGraczy()
	{
		if (listaGraczy.activeInHierarchy)
		{
			listaGraczy.SetActive(false);

			chat.SetActive(true);
			chatCd.SetActive(true);


			tabelaInwentarza.SetActive(false);
			tabela.SetActive(false);
		}
		else
		{
			listaGraczy.SetActive(true);

			chat.SetActive(false);
			chatCd.SetActive(false);

			// This is checked before the inventory is hidden below, so the drag flag and touch pad
			// are reset only if the inventory was open.
			if (tabelaInwentarza.activeInHierarchy)
			{
				globalData.dane.moznaPrzeciagac = false;

				touchPad.SetActive(true);
			}
			tabelaInwentarza.SetActive(false);
			tabela.SetActive(false);
			tabelaSklepu.SetActive(false);


			// Destroy takes effect at the end of the frame, so the old rows disappear after the
			// new ones are added in this call.
			foreach (Transform dane in siatkaListyGraczy)
			{
				Destroy(dane.gameObject);
			}


			foreach (PhotonPlayer player in PhotonNetwork.playerList)
			{
				GameObject proxyPanelPlayer = Instantiate(Resources.Load("daneGracza"), Vector3.zero, Quaternion.identity) as GameObject;
				proxyPanelPlayer.transform.SetParent(siatkaListyGraczy);

				proxyPanelPlayer.transform.localScale = Vector3.one;

				// The row prefab holds the name Text in the first child of child 0 and the flag
				// Image in child 1.
				Transform proxyTransform = proxyPanelPlayer.transform.GetChild(0);


				proxyTransform.GetChild(0).GetComponent<Text>().text = player.name;

				Image proxyImageFlaga = proxyPanelPlayer.transform.GetChild(1).GetComponent<Image>();


				// The flag colour comes from the player's kolorFlagi custom property, cast to int:
				// 0 gives red and any other value gives blue.
				int kolorFlagi = (int)player.customProperties["kolorFlagi"];

				if(kolorFlagi == 0)
				{
					proxyImageFlaga.color = Color.red;
				}
				else
				{
					proxyImageFlaga.color = Color.blue;
				}
			}

			// The list container's height becomes 70 per player and its width stays the same; four
			// players give 280.
			siatkaListyGraczy.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(siatkaListyGraczy.parent.GetComponent<RectTransform>().sizeDelta.x, 70 * PhotonNetwork.playerList.Length);
		}
	}
}
