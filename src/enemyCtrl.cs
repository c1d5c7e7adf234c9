/*
 * Drives one networked enemy bot: Start picks the child model given by mojaPostac and, depending
 * on mojeZachowanie, either chases the first Player-tagged object at once or waits for a player to
 * enter its trigger sphere. The coroutine idzZaGraczem walks a NavMeshAgent to the player, sends a
 * hit RPC to that player's owner and restarts itself until the player's hpWartosc reaches zero.
 * reachPos stops the run animation once the agent halts. The atakowany RPC takes 10 hp per hit and
 * respawns the bot once hp is already at or below zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using globalData;

public class enemyCtrl : Photon.PunBehaviour {
	
	private SphereCollider sc;
	private NavMeshAgent nma;
	private Transform player;
	private Vector3 initPos;
	public Animator anim;
	private SphereCollider scAttack;
	private AudioSource aSource;
	public int zasieg = 10;
	private ThirdPersonController tpr;
	public PhotonView pv = null;
	/// <summary>
	/// With the default 100 and 10 taken per hit, ten hits bring hp to 0 and the eleventh triggers
	/// the respawn branch in atakowany.
	/// </summary>
	public int hp = 100;
	private Transform pasek;
	private GameObject uiInfoBehaviour;

	/// <summary>
	/// The numeric value of each member is used as a child index in Start, so postac1 selects child
	/// 0, postac2 child 1, postac3 child 2.
	/// </summary>
	public enum rodzajPrzeciwnika {postac1, postac2, postac3};
	
	[System.Serializable]
	public enum zachowanie 
	{
		bardzoAgresywny,
		agresywny,
		neutralny,
		pasywny,
		tchorzliwy,
	};
    public zachowanie mojeZachowanie;
    public rodzajPrzeciwnika mojaPostac;

    private void Start()
    {
        pv = transform.GetComponent<PhotonView>();
        sc = GetComponent<SphereCollider>();
        nma = GetComponent<NavMeshAgent>();
        // The bar transform sits two levels below the selected model; its x scale is rewritten in
        // atakowany.
        pasek = transform.GetChild((int)mojaPostac).GetChild(0).GetChild(0);
        anim = transform.GetChild((int)mojaPostac).GetComponent<Animator>();
        aSource = transform.GetChild((int)mojaPostac).GetComponent<AudioSource>();
        // Only the first object tagged Player is found here; OnTriggerEnter later replaces it with
        // whichever player enters the trigger.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        initPos = transform.position;
        // Only bardzoAgresywny starts chasing from Start; agresywny bots react through the trigger
        // callbacks, and the remaining cases start nothing here.
        switch (mojeZachowanie)
        {
            case zachowanie.bardzoAgresywny:
                {
                    StartCoroutine("idzZaGraczem");
                    break;
                }
            case zachowanie.agresywny:
                {
                    break;
                }
            case zachowanie.neutralny:
                {
                    break;
                }
            case zachowanie.pasywny:
                {
                    break;
                }
            case zachowanie.tchorzliwy:
                {
                    break;
                }
        }
    }

    IEnumerator idzZaGraczem()
    {
        nma.SetDestination(player.position);
        anim.SetBool("biegnie", true);
        mainCharacterCtrlMulti mchctrl = player.GetComponent<mainCharacterCtrlMulti>();
        // Waits until the agent holds a path so that remainingDistance in the loop below refers to
        // the new destination.
        yield return new WaitUntil(() => nma.hasPath);
        while (nma.remainingDistance > nma.stoppingDistance)
        {
            // If the player's ren object is inactive in the hierarchy, the bot heads back to
            // initPos and this chase ends without a hit.
            if (mchctrl.ren.gameObject.activeInHierarchy == true)
            {
                nma.SetDestination(player.position);
                yield return null;
            }
            else
            {
                nma.SetDestination(initPos);
                yield break;
            }
        }
        transform.LookAt(player);

        PhotonView pvOfPlayer = player.GetComponent<PhotonView>();
        // The RPC goes only to the player object's owner, so damage is applied on the client that
        // controls that player.
        pvOfPlayer.RPC("graczDostalOdBota", pvOfPlayer.photonView.owner);

        // The effect is spawned over the network 1.5 units above the player's position and one
        // unit along the player's forward direction.
        PhotonNetwork.Instantiate("krew", new Vector3(player.position.x, player.position.y + 1.5f, player.position.z) + player.transform.forward, Quaternion.identity,0);
        yield return new WaitForSeconds(0.5f);
        // A surviving player is chased again by starting a fresh copy of this coroutine; otherwise
        // the bot returns to initPos and reachPos stops its run animation.
        if (player.GetComponent<mainCharacterCtrlMulti>().hpWartosc > 0)
        {
            StartCoroutine("idzZaGraczem");
        }
        else
        {
            nma.SetDestination(initPos);
            StartCoroutine("reachPos");
        }
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player")
        {
            if (mojeZachowanie == zachowanie.agresywny)
            {
                // Taking ownership lets this client drive the bot's network view while it chases
                // the local player.
                if(pv.owner != PhotonNetwork.player)
                {
                    pv.TransferOwnership(PhotonNetwork.player);
                }

                player = coll.transform;
                // The coroutines are started by name because StopCoroutine with a string only
                // stops coroutines started that way.
                StopCoroutine("reachPos");
                StopCoroutine("idzZaGraczem");
                StartCoroutine("idzZaGraczem");
            }
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.tag == "Player")
        {
            if (mojeZachowanie == zachowanie.agresywny)
            {
                StopCoroutine("idzZaGraczem");
                nma.SetDestination(initPos);
                StartCoroutine("reachPos");
            }
        }
    }

    [PunRPC]
    public void atakowany()
    {
        aSource.PlayOneShot(aSource.clip);
        StopCoroutine("idzZaGraczem");
        int zadane = 10;

        // The scale is set from hp before this hit is subtracted, e.g. hp 60 gives an x scale of
        // 0.6.
        pasek.localScale = new Vector3(hp / 100f, 1f, 1f);

        if (mojeZachowanie == zachowanie.tchorzliwy)
        {
            // The flee target is random within ±100 on x and ±20 on z around the current position,
            // at the same height.
            nma.SetDestination(
                new Vector3(transform.position.x + Random.Range(-100f, 100f),
                            transform.position.y,
                            transform.position.z + Random.Range(-20f, 20f)));
            StopCoroutine("reachPos");
            StartCoroutine("reachPos");
        }
        if (hp <= 0)
        {
            // The replacement is created as a scene object at the bot's starting position.
            PhotonNetwork.InstantiateSceneObject("enemy 1_bot", initPos, Quaternion.identity, 0, null);
            PhotonNetwork.Destroy(gameObject);
            transform.GetChild((int)mojaPostac).tag = "Untagged";
            sc.enabled = false;
            // Stops any chase or return coroutine and the pending idle call so none of them act on
            // this bot after it is destroyed.
            this.StopAllCoroutines();
            CancelInvoke("wlaczAnimacjeIdle");
        }
        else
        {
            hp -= zadane;
            if (mojeZachowanie != zachowanie.pasywny && mojeZachowanie != zachowanie.tchorzliwy)
            {
                StartCoroutine("idzZaGraczem");
            }
            else if(mojeZachowanie == zachowanie.pasywny)
            {
                // Passive and cowardly bots do not chase back; they only schedule a call one
                // second later.
                Invoke("wlaczAnimacjeIdle", 1f);
            }
            else if (mojeZachowanie == zachowanie.tchorzliwy)
            {
                Invoke("wlaczAnimacjeRun", 1f);
            }
        }

        Vector3 zadajeDMG = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x + Random.Range(0, 5),
                                         transform.position.y + Random.Range(2, 10),
                                         transform.position.z + Random.Range(0, 5)));
        
    }

    private void destroy()
    {
        Destroy(gameObject);
    }
    
    private void wlaczAnimacjeIdle()
    {
    }

    private void wlaczAnimacjeRun()
    {
    }

    IEnumerator reachPos()
    {
        // The first delay gives the agent time to start moving, so the zero-velocity check below
        // does not pass before it leaves.
        yield return new WaitForSeconds(0.5f);
        yield return new WaitUntil(() => nma.hasPath);
        // Returns once the agent has come to rest, then switches the run animation off.
        yield return new WaitUntil(() => {return nma.velocity.sqrMagnitude == 0f; });
        
        anim.SetBool("biegnie", false);
    }
}
