/*
 * Places and removes networked blocks for the local player from taps on this UI element. A short
 * tap raycasts into the scene and spawns the prefab named by the tag of the item in the selected
 * toggle slot. Holding the press for half a second raycasts instead and removes the block under
 * the pointer. OnPointerDown, Update and OnPointerUp share czas, odliczajCzas and zniszczKlocek to
 * tell these two cases apart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class tworzenieSwiataMulti : Photon.MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public Toggle[] toggles;

	string nazwaSzescianu;

	float czas;
	bool odliczajCzas;

	bool zniszczKlocek;

	public Transform swiat;

	public AudioSource aSource;
	public AudioClip[] aClips;

	GameObject proxy;

	public Vector3[] wierzcholki = new Vector3[3];
	Vector3 wNajbliszy;

	Transform hitTransform;


	public GameObject obrotItemu;
	public GameObject stworzonyItem;

	private void Start()
	{
		// Remote copies drop this component, so only the owning client reacts to input.
		if (!photonView.isMine)
		{
			Destroy(this);
		}
	}


	void Update()
	{
		if (odliczajCzas)
		{
			czas += Time.deltaTime;

			// Example: at 60 fps the press must last about 30 frames. zniszczKlocek stays true, so
			// the release that follows does not also place a block.
			if (czas >= 0.5f)
			{
				zniszczKlocek = true;

				zniszczDanyKlocek();

				odliczajCzas = false;

				czas = 0;
			}
		}
	}


	public void OnPointerDown(PointerEventData eventData)
	{
		odliczajCzas = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!zniszczKlocek)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			RaycastHit hit;

			Physics.Raycast(ray, out hit);

			if (hit.collider != null)
			{
				for (int i = 0; i < toggles.Length; i++)
				{
					if (toggles[i].isOn)
					{
						if (toggles[i].transform.GetChild(0).childCount > 1)
						{
							Transform item = toggles[i].transform.GetChild(0).transform.GetChild(1);

							nazwaSzescianu = item.tag;

							print(item.tag);


							// A block is placed only while the stored count for this tag is
							// positive and the rotation panel is closed.
							if (PlayerPrefs.GetInt(nazwaSzescianu + "_count") > 0)
							{
								if (!obrotItemu.activeInHierarchy)
								{
									aSource.PlayOneShot(aClips[0], 1);


									// Colliders whose name lacks "c_" count as ground, and the
									// block spawns 1.25 units above the hit point. Otherwise it
									// spawns 2.5 units from the hit block's centre along the face
									// normal, next to that face.
									if (!hit.collider.name.Contains("c_"))
									{
										proxy = PhotonNetwork.Instantiate("szesciany/" + nazwaSzescianu, hit.point + Vector3.up * 1.25f, Quaternion.identity, 0);

										proxy.transform.SetParent(swiat);

										// Tags containing "obrot" open the rotation panel, which
										// keeps the new object and the slot data; other tags
										// update the slot at once.
										if (proxy.tag.Contains("obrot"))
										{
											stworzonyItem = proxy;

											obrotItemu.SetActive(true);


											globalData.dane.ldi = item.GetComponent<loadDataItemu>();
										}
										else
										{
											item.GetComponent<loadDataItemu>().aktualnij();
										}
									}
									else
									{
										proxy = PhotonNetwork.Instantiate("szesciany/" + nazwaSzescianu, hit.transform.position + hit.normal * 2.5f, Quaternion.identity, 0);

										proxy.transform.SetParent(swiat);

										if (proxy.tag.Contains("obrot"))
										{
											stworzonyItem = proxy;

											obrotItemu.SetActive(true);

											globalData.dane.ldi = item.GetComponent<loadDataItemu>();
										}
										else
										{
											item.GetComponent<loadDataItemu>().aktualnij();
										}
									}

									// The count is read again after placement. At zero, its key
									// and the slot object are removed and the loop stops.
									if (PlayerPrefs.GetInt(nazwaSzescianu + "_count") == 0)
									{
										PlayerPrefs.DeleteKey(nazwaSzescianu + "_count");

										Destroy(item.gameObject);

										break;
									}
								}
							}
						}
					}
				}
			}
			czas = 0;

			odliczajCzas = false;

			zniszczKlocek = false;
		}
		else
		{
			// The release ends the long press that removed a block.
			przestanNiszczyc();
		}
	}

	/// <summary>
	/// Measures the distance from each entry of w to hitTransform and takes the first index with
	/// the smallest distance, so the first one wins on ties. That index selects from wierzcholki,
	/// and the result is cached in wNajbliszy.
	/// </summary>
	Vector3 najblizszyWierzcholek(Vector3[] w)
	{
		List<float> odleglosci = new List<float>();

		foreach (Vector3 v in w)
		{
			odleglosci.Add(Vector3.Distance(v, hitTransform.position));
		}

		float naj = Mathf.Min(odleglosci.ToArray());

		int index = odleglosci.FindIndex(x => x == naj);

		wNajbliszy = wierzcholki[index];

		return wNajbliszy;
	}


	void zniszczDanyKlocek()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		RaycastHit hit;

		Physics.Raycast(ray, out hit);

		if (hit.collider != null && hit.collider.name.Contains("c_"))
		{
			aSource.PlayOneShot(aClips[1], 1);


			// For these tags the PhotonView is on the collider's parent, so the parent object is
			// the one destroyed.
			if (hit.collider.tag.Contains("x2") || hit.collider.tag == "c_drzwi1_obrot" || hit.collider.tag == "c_lodowka_obrot" || hit.collider.tag.Contains("x4") || hit.collider.tag.Contains("x3") || hit.collider.tag == "c_okno_wysokie_obrot")
			{
				PhotonView pv = hit.collider.transform.parent.GetComponent<PhotonView>();

				// A pickup is spawned only when the local player already owns the view; otherwise
				// ownership is requested first and no pickup is made.
				if (pv.ownerId == PhotonNetwork.player.ID)
				{
					stworzMalyItem(hit);

					PhotonNetwork.Destroy(hit.collider.transform.parent.gameObject);
				}
				else
				{
					pv.TransferOwnership(PhotonNetwork.player.ID);

					PhotonNetwork.Destroy(hit.collider.transform.parent.gameObject);
				}
			}
			else
			{
				PhotonView pv = hit.collider.GetComponent<PhotonView>();


				if (pv.ownerId == PhotonNetwork.player.ID)
				{
					stworzMalyItem(hit);

					PhotonNetwork.Destroy(hit.transform.gameObject);
				}
				else
				{
					pv.TransferOwnership(PhotonNetwork.player.ID);

					if (pv.isMine)
					{
						PhotonNetwork.Destroy(hit.transform.gameObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns the collectible from szescianyDoZebrania by the collider's tag at its position,
	/// enables the multiplayer pickup script and removes the single-player one.
	/// </summary>
	void stworzMalyItem(RaycastHit hit)
	{
		GameObject item = PhotonNetwork.Instantiate("szescianyDoZebrania/" + hit.collider.tag, hit.collider.transform.position, Quaternion.identity, 0);

		item.GetComponent<zbierzItemMulti>().enabled = true;

		Destroy(item.GetComponent<zbierzItem>());
	}


	void przestanNiszczyc()
	{
		// Reached on release after a removal, while the flag is true, so this sets it back to
		// false for the next tap.
		zniszczKlocek = !zniszczKlocek;
	}
}
