using UnityEngine;
using UnityEngine.EventSystems;


public class systemDragAndDrop : MonoBehaviour,  IBeginDragHandler, IDragHandler, IEndDragHandler {

    private GameObject mojGameObj;
    private GameObject mojChild;
    private Vector3 poczatkowaPozycja;


    public void OnBeginDrag (PointerEventData eventData) {
			if (globalData.dane.moznaPrzeciagac) { //jesli mozna przeciagac czyli nie wysztko wypelnione w itemach
				mojGameObj = transform.parent.gameObject; //parent jest komorka czyli powrot jesli nie ustawi w ramce
				globalData.dane.przeciaganyObiekt = this.gameObject; //zapisujemy i szukamy obekty w statycznum
				globalData.dane.przeciaganyObiekt.transform.SetParent (transform.root); //teraz przeniesiemy go do glownej wartwy planszy
				this.transform.GetComponent<CanvasGroup> ().blocksRaycasts = false;
				//przeciagamy jesli cocgil na jakas ramke czyli slot to nam zmienimy toparend parrent dla przeciaganego itema i damy nowy
			}
	}


    public void OnDrag(PointerEventData eventData) {
		if (globalData.dane.moznaPrzeciagac) { //czy mozna przeciagac item
			globalData.dane.przeciaganyObiekt.transform.position = new Vector3 (eventData.position.x, eventData.position.y); 
		}

    }
    public void OnEndDrag(PointerEventData eventData) {
		//jesli jest cos i mozemy przesuwac oraz w cojcorldzie drop odrzucil przesunięcie to ustawia na powrot bo pozostanie parent dla wczesniej transformu start
		if (globalData.dane.przeciaganyObiekt != null) {
			if (globalData.dane.moznaPrzeciagac) {
				globalData.dane.przeciaganyObiekt.transform.SetParent (mojGameObj.transform);
				globalData.dane.przeciaganyObiekt.transform.localPosition = Vector3.zero; 
				this.transform.GetComponent<CanvasGroup> ().blocksRaycasts = true;
			} 
		}
	
		//jesli konczy przeciaganie czyli szukamy miejsca na puszczenie obiektu to koniec i wraca na miejsce bo z dropu nie dostanie
		//information czyli nie przemiane nowego parenta
    }
}
