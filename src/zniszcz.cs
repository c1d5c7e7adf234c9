/*
 * Destroys its object after czasDoZniszczenia seconds; when multi is set, the PhotonView's owner
 * destroys it over the network and any other client removes only its local copy.
 */
using UnityEngine;

public class zniszcz : MonoBehaviour {
    public bool multi;
    public PhotonView pv;
    public float czasDoZniszczenia;
    void Start()
    {
        if(multi)
            pv = GetComponent<PhotonView>();
        Invoke("zniszczObiekt", czasDoZniszczenia);
    }
    void zniszczObiekt()
    {
        if(multi)
        {
            if (pv.owner == PhotonNetwork.player)
            {
                PhotonNetwork.Destroy(this.gameObject);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
        
    }        
}
