/*
 * A networked version of the spinning pickup that removes itself across the network after ten
 * seconds. When this client's own Player-tagged character enters, this client takes ownership of
 * the PhotonView if it does not already own it, then adds the item to that player's inventory. The
 * grids come from the touching object's mainCharacterCtrlMulti, not from a shared global. The
 * lookup order matches the single-player pickup: the grid chosen by "klocek" in the tag, then
 * tabelaItemowDolna, then a new prefab in the first empty slot. Counts are saved in this device's
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class zbierzItemMulti : Photon.MonoBehaviour
{
    private Transform tabelaItemow2;
    private Transform tabelaItemow;
    private Transform tabelaItemowDolna;
    private mainCharacterCtrlMulti m;
    void Start()
    {
        Invoke("zniszcz", 10);
    }
    // Update is called once per frame
    void Update()
    {
        transform.RotateAround(this.transform.position, Vector3.up, 90 * Time.deltaTime);
    }
    void OnTriggerEnter(Collider coll)
    {
        // Set on every trigger entry, before the Player check; only this client's own character
        // collects, so another player's avatar leaves the pickup to that player's client.
        m = coll.GetComponent<mainCharacterCtrlMulti>();
        if (coll.tag == "Player" && m.photonView.isMine)
        {
            if (photonView.ownerId == PhotonNetwork.player.ID)
            {
                dodajItem();
            }
            else
            {
                // Ownership is taken before dodajItem, so this client owns the view when zniszcz
                // later calls PhotonNetwork.Destroy.
                photonView.TransferOwnership(PhotonNetwork.player.ID);
                dodajItem();
            }
            
        }
    }
    void dodajItem()
    {
        // Reads the grids from the character that touched the pickup, so m must be that Player's
        // mainCharacterCtrlMulti.
        tabelaItemow = m.tabelaItemow;
        tabelaItemow2 = m.tabelaItemow2;
        tabelaItemowDolna = m.tabelaItemowDolna;
        GetComponent<AudioSource>().Play();
        if (this.transform.tag.Contains("klocek"))
        {
            for (int i = 0; i < tabelaItemow2.childCount; i++)
            {
                Transform t = tabelaItemow2.GetChild(i).GetChild(0);
                if (t.childCount > 0 && t.GetChild(0).tag == this.transform.tag)
                {
                    // A saved count of 2 becomes 3.
                    int liczba = PlayerPrefs.GetInt(this.transform.tag + "_count") + 1;
                    t.GetChild(0).GetChild(1).GetComponent<Text>().text = liczba.ToString();
                    PlayerPrefs.SetInt(this.transform.tag + "_count", liczba);
                    Invoke("zniszcz", 0.16f);
                    return;
                }
            }
        }
        else
        {
            for (int i = 0; i < tabelaItemow.childCount; i++)
            {
                Transform t = tabelaItemow.GetChild(i).GetChild(0);
                if (t.childCount > 0 && t.GetChild(0).tag == this.transform.tag)
                {
                    int liczba = PlayerPrefs.GetInt(this.transform.tag + "_count") + 1;
                    t.GetChild(0).GetChild(1).GetComponent<Text>().text = liczba.ToString();
                    PlayerPrefs.SetInt(this.transform.tag + "_count", liczba);
                    Invoke("zniszcz", 0.16f);
                    return;
                }
            }
        }
        for (int i = 0; i < tabelaItemowDolna.childCount; i++)
        {
            Transform t = tabelaItemowDolna.GetChild(i).GetChild(0);
            // Lower-grid items sit at the holder's child 1, so the holder needs at least two
            // children.
            if (t.childCount > 1 && t.GetChild(1).tag == this.transform.tag)
            {
                int liczba = PlayerPrefs.GetInt(this.transform.tag + "_count") + 1;
                t.GetChild(1).GetChild(1).GetComponent<Text>().text = liczba.ToString();
                PlayerPrefs.SetInt(this.transform.tag + "_count", liczba);
                Invoke("zniszcz", 0.16f);
                return;
            }
        }
        // Nothing matched, so the item goes to the first empty slot and its count starts at 1,
        // overwriting any value saved for this tag; with no empty slot the new icon is dropped
        // and nothing is saved.
        GameObject go = Instantiate(Resources.Load("szescianyDoTabeli/" + this.transform.tag), Vector3.zero, Quaternion.identity) as GameObject;
        Transform trans = go.transform;
        if (this.transform.tag.Contains("klocek"))
        {
            for (int i = 0; i < tabelaItemow2.childCount; i++)
            {
                if (tabelaItemow2.GetChild(i).GetChild(0).childCount == 0)
                {
                    trans.parent = tabelaItemow2.GetChild(i).GetChild(0);
                    trans.localPosition = Vector3.zero;
                    trans.localScale = new Vector3(2, 2);
                    // The 0.16 s delay keeps the object and its sound alive briefly before the
                    // networked destroy.
                    Invoke("zniszcz", 0.16f);
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < tabelaItemow.childCount; i++)
            {
                if (tabelaItemow.GetChild(i).GetChild(0).childCount == 0)
                {
                    trans.parent = tabelaItemow.GetChild(i).GetChild(0);
                    trans.localPosition = Vector3.zero;
                    trans.localScale = new Vector3(2, 2);
                    Invoke("zniszcz", 0.16f);
                    break;
                }
            }
        }
        if (trans.parent == null)
        {
            Destroy(go);
        }
        else
        {
            PlayerPrefs.SetInt(this.transform.tag + "_count", 1);
        }
    }
    void zniszcz()
    {
        // Only the owner may destroy across the network; its destroy removes every client's copy.
        if (photonView.isMine)
        {
            PhotonNetwork.Destroy(this.gameObject);
        }
    }
}
