using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
//klasa odpoowiedzialna za tworzenei nam obiektow w czasie gry i zmazywanie obiektow

public class tworzenieSwiata : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public Toggle[] toggles;

	private string nazwaSzescianu; //nazwa (tag) wybranego szescianu, po niej ladujemy zasob
	private float czas;
	private bool odliczajCzas;
	private bool zniszczKlocek;
	public Transform swiat;
	public AudioSource aSource;
	public AudioClip[] aClips;
	public Vector3[] wierzcholki = new Vector3[3];
	private GameObject proxy; //proxy nam ustawi za kazdym razem zeobiekt ktory jest ostatnio karzdy oobjekt nazywany jest proxy

	private Vector3 wNajbliszy;
	private Transform hitTransform;
	void Update () {
		if (odliczajCzas) {
			czas += Time.deltaTime;
			if (czas >= 0.5) {
				zniszczKlocek = true;
				zniszczDanyKlocek ();
				odliczajCzas = false;
				czas = 0;
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData) {
		odliczajCzas = true;
	}
	public void OnPointerUp(PointerEventData eventData) {
		if (zniszczKlocek == false) { //zniszczKlocek bedzie true gdy przytrzymanie zniszczylo klocek
									//gdy nieuwyjdzie to false i kotynuujemy normalnie
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hitInfo;
			Physics.Raycast (ray, out hitInfo);
			if (hitInfo.collider != null) { //jesli cos trafilismy
				for (int i = 0; i < toggles.Length; i++) {
					if (toggles [i].isOn && toggles [i].transform.GetChild (0).childCount > 1) {
						Transform aktualnieWybrany = toggles [i].transform.GetChild (0).transform.GetChild (1);
						nazwaSzescianu = aktualnieWybrany.tag; //dotanic mozna dostac sie do tag w itemie
						if (PlayerPrefs.GetInt (nazwaSzescianu + "_count") > 0 && !globalData.dane.obrotItemu.activeInHierarchy) { //czy mamy itemu na planszy jest wieksze od zera czyli mamy to mozemy wyjsc
							//chociaz jednego z danej rzeczy co klikamy, abyuniknac bbledow i ferwory znajdowania defektow
							aSource.PlayOneShot (aClips [0], 1);
							if (!hitInfo.collider.name.Contains ("c_")) { //jest to niepotwierdzony ale jest item dostaniwy z zewnatrz czyli nie z planszy
								//czyli taki item, który mamy jako checkbox nie jest itemem przyciskanym z globalnych itemow (brak postfixu c_ )
								//dlatego na niego wyjdziemy normalnie jak na podloge czyli jako item
								proxy = Instantiate (Resources.Load ("szesciany/" + nazwaSzescianu), hitInfo.point + Vector3.up * 1.25f, Quaternion.identity) as GameObject; 
								proxy.transform.SetParent (swiat); //ustawienie wszystkicj elementow czy oddzielnie
								if (proxy.tag.Contains ("obrot")) { //jesli posiada tag w sobie tag obrot utworzony przezemnie
									globalData.dane.stworzonyItem = proxy;
									globalData.dane.obrotItemu.SetActive (true);
									globalData.dane.ldi = aktualnieWybrany.GetComponent<loadDataItemu> (); //przypisanie danych w aktualnemuWybranymu loadDataItemu														 
								} 
								else {
								aktualnieWybrany.GetComponent<loadDataItemu> ().aktualnij (); //aktualizujemy dane itemu
								}
							} //jesli w hitInfo jest postfix c_ to znaczy ze namierzylismy obiekt planszy i wychodzimy od scany obiektu a nie od  podlogi
							else { //dansTransofrm to wychodzenie od wszcanu obiektu taigu c_typ
								proxy = Instantiate (Resources.Load ("szesciany/" + nazwaSzescianu), hitInfo.transform.position + hitInfo.normal * 2.5f, Quaternion.identity) as GameObject;
								proxy.transform.SetParent (swiat);
								if (proxy.tag.Contains ("obrot")) {
									globalData.dane.stworzonyItem = proxy;
									globalData.dane.obrotItemu.SetActive (true);
									globalData.dane.ldi = aktualnieWybrany.GetComponent<loadDataItemu> ();
								} else {
									aktualnieWybrany.GetComponent<loadDataItemu> ().aktualnij (); //aktualizujemy dane itemu
								}
										//jesli mamy taga z napisem obrot oznaczany w wyjsciu z godevobiektu przez nas utworzonego na planszy
	
							}
							if (PlayerPrefs.GetInt (nazwaSzescianu + "_count") == 0) {
								PlayerPrefs.DeleteKey (nazwaSzescianu + "_count"); //usuwamy klucz jesli nie mamy juz to elementu, 
									//trzeba to zrobic bo w instlacji sprawdzamy czy mamy dostep wszystkich elementow do sio
								Destroy (aktualnieWybrany.gameObject); 
								break;
							}


						}
					}

				}
					
			}
			czas = 0; //bardzo wazne sa wykorzstywane czasowo wszystkie defaultowe zmienne
			odliczajCzas = false;
			zniszczKlocek = false;
		} else {
			przestanNiszczyc (); //puszczenie konczy przytrzymanie ktore zniszczylo klocek
		}
	}

	private Vector3 najblizszyWierzcholek(Vector3[] w) { //okreslamy najbliszy wierzcholek dla tableicy nypu vector 3, czyli punkty jak rogi
		List<float> wspolrzedneMin = new List<float>();  //robimy listy typu float
		foreach (Vector3 podWspolrzedne in w) //agregacja w tablicy wspolrzednych
		{
			wspolrzedneMin.Add(Vector3.Distance(podWspolrzedne, hitTransform.position)); //wypelniamy nasza liste wspolrzednych najblizszego wierzcholki 
		}
		float naj = Mathf.Min (wspolrzedneMin.ToArray ()); //deklarujemy zmienna na najbliszy wierzcholek
		int i = wspolrzedneMin.FindIndex (x => x == naj); //sprawdzi nam gdzie jest w tablicy wierzcholkow najmniejszy wierzcholek 
		wNajbliszy = wierzcholki [i]; //i przypisujemy, zestawienie podwojne aby nam sie pokolorowalo
		return wNajbliszy;
	}

	private void zniszczDanyKlocek(){
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit hitInfo;
		Physics.Raycast (ray, out hitInfo);
		if (hitInfo.collider != null) {//jesli cos trafilismy
            
                if (hitInfo.collider.name.Contains("c_"))
                {
                    GameObject stworzonyPrzedmiot = Instantiate(Resources.Load("szescianyDoZebrania/" + hitInfo.collider.tag), hitInfo.collider.transform.position, Quaternion.identity) as GameObject;
                    stworzonyPrzedmiot.GetComponent<zbierzItem>().enabled = true;
                    Destroy(stworzonyPrzedmiot.GetComponent<zbierzItemMulti>());
                    aSource.PlayOneShot(aClips[1], 1);
                    if (hitInfo.collider.tag.Contains("x2") || hitInfo.collider.tag == "c_drzwi1_obrot" || hitInfo.collider.tag == "c_lodowka_obrot" ||
                        hitInfo.collider.tag.Contains("x4") || hitInfo.collider.tag.Contains("x3") || hitInfo.collider.tag == "c_okno_wysokie_obrot")
                    { //zniszczenie wszystkich zagniezdzonych elementow w edytorze
                        Destroy(hitInfo.collider.transform.parent.gameObject);
                    }
                    else
                    {
                        Destroy(hitInfo.transform.gameObject);
                    }
                }
        }
	}

	private void przestanNiszczyc() {
		zniszczKlocek = !zniszczKlocek;
	}

}
