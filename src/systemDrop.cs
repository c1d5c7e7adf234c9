using UnityEngine;
using UnityEngine.EventSystems;


public class systemDrop : MonoBehaviour, IDropHandler {

  
    public void OnDrop(PointerEventData eventData) {
		if (globalData.dane.moznaPrzeciagac) {
			if (transform.childCount == 0 || (transform.GetChild (0).name == "Checkmark" && transform.childCount == 1)) { //w zasadzie to nie mozna dac 2 checkbocow w jednego miejsca ale nie szkodzi
				//transform.GetChild (0).name == "Checkmark" && transform.childCount == 1 break combo na wypadek jesliby to wystapilo
				//transform.childCount == 0 przypadek gdzie nie ma nic w srodku pola, glowny przypadek, dlatego na poczatku plustwierdzenie
				//przypadek item klocki wkad w klocki
				if (globalData.dane.przeciaganyObiekt.tag.Contains ("klocek") && transform.parent.parent.name == "strona_2") {
					ustaw ();
				}
				//przypadek nie klocki czyli bronie wkad w bronie
				else if (!globalData.dane.przeciaganyObiekt.tag.Contains ("klocek") && transform.parent.parent.name == "strona_1") {
					ustaw ();
				} 
				
				//przypadek przenoszenia w wszstkie itemy
				else if (transform.parent.parent.name == "wszystkieItemy") {
					ustaw ();
				}
			}
		} 
    }

	private void ustaw () {
		//w viewporcie item przeciagania ktory biezmiemy setujemy w srodku i ustawiamy na true nie blokowanie true czli mozemy przeciagac i ustawiamy na null
		globalData.dane.przeciaganyObiekt.transform.SetParent (transform);
		globalData.dane.przeciaganyObiekt.transform.localPosition = Vector3.zero; 
		globalData.dane.przeciaganyObiekt.GetComponent<CanvasGroup> ().blocksRaycasts = true;
		globalData.dane.przeciaganyObiekt = null;

	}

}
