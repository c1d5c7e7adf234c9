/*
 * Drives one networked player avatar in a Photon room. On enable, the owner sets HP, team and the
 * shared room score keys, while remote copies lose their camera, controller and canvas and get a
 * BoxCollider instead. OnPhotonSerializeView streams the owner's skin index, nick, team,
 * carried-flag state and an animation code, and remote copies replay them. Damage arrives through
 * RPCs that lower hpWartosc; at zero they remove the collider on other clients, drop flags or add
 * room points, then send the player to the stats scene. FixedUpdate moves the owner from joystick
 * input and tracks the round timer, and OnPhotonCustomRoomPropertiesChanged reads the shared
 * scores to announce points and the winner.
 */
using CnControls;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class mainCharacterCtrlMulti : Photon.PunBehaviour
{

    /// <summary>
    /// Filled in OnEnable and destroyed on remote copies, so only the owning client can use it for
    /// movement.
    /// </summary>
    [HideInInspector]
    public CharacterController _rBody;

    /// <summary>
    /// Scales joystick input passed to SimpleMove while jetpackBool is off.
    /// </summary>
    public float _speedMovement;

    private GameObject mainCamera;

    public float rotateSpeed;

    private RaycastHit hit;

    public GameObject skok;

    /// <summary>
    /// Toggled by jetpack(). While true, movement uses camera-relative Move at a fixed 0.25 scale
    /// and skips the downward pull.
    /// </summary>
    private bool jetpackBool;

    public GameObject cameraDie;

    public GameObject UIGry;

    public GameObject carCtrl;

    public GameObject carIn;

    /// <summary>
    /// Running lift total built up by lecDoGory and reset to zero when a rise ends.
    /// </summary>
    private float yPos;

    /// <summary>
    /// Upper limit for yPos in lecDoGory: 0.3 from podskok, 0.5 from jetpack.
    /// </summary>
    private float wartoscPodskoku;

    /// <summary>
    /// True while lecDoGory runs; FixedUpdate skips its extra downward Move during that time.
    /// </summary>
    private bool koniecSkoku;

    public Transform canvas;

    public GameObject cam;

    public Animator mojAnimator;

    public Transform tabelaItemow2, tabelaItemow;

    public Transform tabelaItemowDolna;

    /// <summary>
    /// Skin index parsed from the wyborPostaci pref and streamed to other clients; it selects the
    /// Resources material materialyMulti/&lt;index&gt;.
    /// </summary>
    private int mojaTex;

    public Renderer ren;

    private PhotonView pv;

    public Object pc;

    /// <summary>
    /// Animation code 0 to 7, sent on every serialization. The code-to-state mapping must match
    /// between the writing and reading branches of OnPhotonSerializeView.
    /// </summary>
    private int nazwaAnim;

    public instalujDaneMulti gameCtrl;

    public Transform wszystkieBronie;

    private ParticleSystem ps;

    /// <summary>
    /// Starts at 100. pasekEnergii's x scale is hpWartosc/100, so 73 HP gives 0.73.
    /// </summary>
    public int hpWartosc;

    public Text hp;

    /// <summary>
    /// Added only on remote copies, so the collider removal done by zniszczColl and zniszczCollBot
    /// affects those copies; it stays null on the owner.
    /// </summary>
    private BoxCollider bc;

    public GameObject nickname;

    public TextMesh nicknameTxt;

    public string nicknameStr;

    public GameObject pasekEnergii, pasekEnergiiParent;

    /// <summary>
    /// Child 0 holds the red flag and child 1 the blue flag, as used in OnEnable, the stream reader
    /// and the flag-drop code.
    /// </summary>
    public Transform prawaReka;

    /// <summary>
    /// Set from player-count parity in OnEnable and published as the kolorFlagi player property.
    /// </summary>
    private int rodzajFlagi; //0 - czerwona, 1 - niebieska.

    /// <summary>
    /// Streamed on every write so remote copies show the matching children of prawaReka.
    /// </summary>
    public int flagaAktywna; //0 - czerwona, 1 - niebieska, 2 - obie, 3 - żadna.

    public GameObject plusOne;

    /// <summary>
    /// Filled in parallel with wynikiInt at match end: the same index holds a &lt;name&gt;_name key
    /// and its score.
    /// </summary>
    public List<string> wyniki = new List<string>(); //wyniki do analizy.

    public List<int> wynikiInt = new List<int>(); //wyniki do analizy.

    /// <summary>
    /// Latest room property table, read in OnPhotonCustomRoomPropertiesChanged.
    /// </summary>
    public Hashtable wynik;

    public Transform timeout; //odliczanie czasu w rundzie.

    /// <summary>
    /// A team or player score equal to this value triggers a win announcement before time runs out.
    /// </summary>
    public int SCORE; //score sprawdzenie.

    /// <summary>
    /// FixedUpdate copies timer.reamingTime here only while TIME is above 1. Once it is at or below
    /// 1, updates stop and the game-over flag is raised.
    /// </summary>
    public float TIME; //odliczanie czasu w rundzie.

    public Text odliczanyCzas; //odliczanie czasu w rundzie.

    public GameObject strzelanieZrobota;

    public GameObject strzelanieZczolgu;

    public GameObject[] robotObjsToDisable;

    public RectTransform celownik;

    public GameObject joystick;

    public GameObject touchpad;

    public GameObject airplaneCtrls;

    /// <summary>
    /// Guards the koniecGry write so each object sends it only once.
    /// </summary>
    private bool wylacz;

    /// <summary>
    /// Supplies reamingTime to FixedUpdate; each copy enables it in OnEnable.
    /// </summary>
    private InRoomRoundTimer timer;

    private void OnEnable()
    {
        // Runs on every copy, local and remote, so all copies start at full HP.
        hpWartosc = 100;
        hp.text = hpWartosc + " HP";
        // int.Parse throws if the wyborPostaci pref is empty or not a number.
        mojaTex = int.Parse(PlayerPrefs.GetString("wyborPostaci"));
        _rBody = GetComponent<CharacterController>();
        pv = transform.GetComponent<PhotonView>();
        // FindObjectOfType returns null when no InRoomRoundTimer is in the scene, and the next
        // line would then throw.
        timer = FindObjectOfType<InRoomRoundTimer>();
        timer.enabled = true;

        // Only the owning client sets team, room properties and its own UI; on other clients this
        // object becomes a display-only copy.
        if (pv.isMine)
        {
            //jezeli to ja

            if (pv.owner == PhotonNetwork.player)
            {
                // Per-match counters start at zero here and are raised later by aktualnijStats.
                PlayerPrefs.SetInt("expGained", 0);
                PlayerPrefs.SetInt("coinsEarned", 0);
                PlayerPrefs.SetInt("killedEnemies", 0);
            }

            // Team comes from player-count parity at enable time: with 4 players in the room this
            // object joins blue (1), with 3 it joins red (0).
            if (PhotonNetwork.playerList.Length % 2 == 0)
            {
                //niebieska flaga

                var hashtable = PhotonNetwork.room.customProperties;
                string rodzajGry = (string)hashtable["m"];
                if (rodzajGry == "0")
                {
                    // In mode "0" the player starts holding their own team's flag: child 1 for
                    // blue.
                    prawaReka.GetChild(1).gameObject.SetActive(true);
                    flagaAktywna = 1;
                }
                rodzajFlagi = 1;
            }
            else
            {
                //czerwona flaga

                var hashtable = PhotonNetwork.room.customProperties;
                string rodzajGry = (string)hashtable["m"];
                if (rodzajGry == "0")
                {
                    // Child 0 for red, mirroring the blue branch.
                    prawaReka.GetChild(0).gameObject.SetActive(true);
                    flagaAktywna = 0; //lewa
                }
                rodzajFlagi = 0;
            }

            PhotonPlayer player = PhotonNetwork.player;

            Hashtable hash = new Hashtable();

            //czy dodana moja flaga
            if (PhotonNetwork.room.customProperties.ContainsKey("red") == false)
            {

                //dodaj propertes do pokoju.
                Hashtable hash2 = new Hashtable();

                // The first owner to find no red key seeds the shared state: red and blue at 0,
                // dlaKogoPkt at -1 for no point yet, koniecGry false, and a zero score under
                // <nick>_name.
                hash2.Add("red", 0);

                hash2.Add("blue", 0);

                hash2.Add("dlaKogoPkt", -1);

                hash2.Add("koniecGry", false);

                hash2.Add(PhotonNetwork.player.name + "_name", 0);

                PhotonNetwork.room.SetCustomProperties(hash2);
            }
            else
            {
                var roomHash = PhotonNetwork.room.customProperties;

                // Later joiners add their own <nick>_name entry only if it is missing, so a
                // returning player with the same name keeps the old score.
                if (roomHash.ContainsKey(PhotonNetwork.player.name + "_name") == false)
                {
                    roomHash.Add(PhotonNetwork.player.name + "_name", 0);
                    PhotonNetwork.room.SetCustomProperties(roomHash);
                }
            }

            //inszytalzuj
            hash.Add("kolorFlagi", rodzajFlagi);

            //ustaw
            player.SetCustomProperties(hash);

            // The nick reaches other clients through OnPhotonSerializeView. The owner's own
            // nickname object is destroyed below, because it is only shown over remote copies.
            nicknameStr = PlayerPrefs.GetString("nick");
            // Unparents the canvas so it no longer moves with this transform.
            canvas.SetParent(null);
            ren.material = (Material)Resources.Load("materialyMulti/" + mojaTex);
            Destroy(nickname);
        }
        else
        {
            // Remote copies get a 1 x 3.2 x 1 BoxCollider in place of the destroyed
            // CharacterController; zniszczColl and zniszczCollBot remove it when this player dies.
            bc = this.transform.gameObject.AddComponent<BoxCollider>();
            bc.size = new Vector3(1f, 3.2f, 1f);
            // pc, the camera and the controller serve only the owner's input and view, so remote
            // copies drop them.
            Destroy(pc);
            canvas.gameObject.SetActive(false);
            Destroy(cam);
            Destroy(_rBody);
        }
    }
    /// <summary>
    /// Both sides must keep the same order: mojaTex, nicknameStr, rodzajFlagi, flagaAktywna, then
    /// the animation code. The writer uses Serialize for the flag ints and the reader uses
    /// ReceiveNext; each consumes the next stream value in turn.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        if (stream.isWriting)
        {
            stream.Serialize(ref mojaTex);
            stream.Serialize(ref nicknameStr);
            stream.Serialize(ref rodzajFlagi);
            stream.Serialize(ref flagaAktywna);
            //wysyłanie dla należących do nas
            //animacje
            if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("pistolet_anim"))
            {
                // Maps the current base-layer state to a code in the same order the reader
                // expects.
                nazwaAnim = 0;
            }
            else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("shotgun_anim"))
            {
                nazwaAnim = 1;
            }
            else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("rzut_anim"))
            {
                nazwaAnim = 2;
            }
            else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("minigun_anim"))
            {
                nazwaAnim = 3;
            }
            else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
            {
                nazwaAnim = 4;
            }
            else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("biegnie"))
            {
                nazwaAnim = 5;
            }
            else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("dostal_anim"))
            {
                nazwaAnim = 6;
            }
            else if (mojAnimator.GetCurrentAnimatorStateInfo(0).IsName("die_anim"))
            {
                nazwaAnim = 7;
            }
            // If the state matches none of the eight names, nazwaAnim keeps and resends the last
            // code.
            stream.SendNext(nazwaAnim);
        }
        else
        {
            //odbiór
            stream.Serialize(ref mojaTex);
            // The material is reloaded from Resources on every received packet, not only when the
            // index changes.
            ren.material = (Material)Resources.Load("materialyMulti/" + mojaTex);
            //nick
            stream.Serialize(ref nicknameStr);
            nicknameTxt.text = nicknameStr;

            //tryb gry?
            var hashtable = PhotonNetwork.room.customProperties;
            // The mode is read from room properties on each packet. Flag visibility is applied
            // only in mode "0", but both flag values are always taken from the stream so the
            // animation code stays aligned.
            string rodzajGry = (string)hashtable["m"];

            //flaga
            rodzajFlagi = (int)stream.ReceiveNext();
            flagaAktywna = (int)stream.ReceiveNext();

            if (rodzajGry == "0")
            {
                // flagaAktywna 1 shows only child 1, 0 shows only child 0, 2 shows both, and any
                // other value hides both.
                if (flagaAktywna == 1)
                {
                    //prawa
                    prawaReka.GetChild(1).gameObject.SetActive(true);
                    prawaReka.GetChild(0).gameObject.SetActive(false);
                }
                else if (flagaAktywna == 0)
                {
                    //lewa
                    prawaReka.GetChild(0).gameObject.SetActive(true);
                    prawaReka.GetChild(1).gameObject.SetActive(false);
                }
                else if (flagaAktywna == 2)
                {
                    //obie
                    prawaReka.GetChild(1).gameObject.SetActive(true);
                    prawaReka.GetChild(0).gameObject.SetActive(true);
                }
                else //3
                {
                    //żadna
                    prawaReka.GetChild(1).gameObject.SetActive(false);
                    prawaReka.GetChild(0).gameObject.SetActive(false);
                }


            }
            //animacje
            nazwaAnim = (int)stream.ReceiveNext();
            // Firing codes 0, 1 and 3 restart the weapon particles; idle, run and hit codes stop
            // them; codes 2 and 7 leave them as they are.
            if (nazwaAnim == 0)
            {
                mojAnimator.Play("pistolet_anim");
                //particle		
                wlaczEfekt();
            }
            else if (nazwaAnim == 1)
            {
                mojAnimator.Play("shotgun_anim");
                //particle		
                wlaczEfekt();
            }
            else if (nazwaAnim == 2)
            {
                mojAnimator.Play("rzut_anim");
            }
            else if (nazwaAnim == 3)
            {
                mojAnimator.Play("minigun_anim");
                //particle		
                wlaczEfekt();
            }
            else if (nazwaAnim == 4)
            {
                mojAnimator.Play("idle");
                wylaczEfekt();
            }
            else if (nazwaAnim == 5)
            {
                mojAnimator.Play("biegnie");
                wylaczEfekt();
            }
            else if (nazwaAnim == 6)
            {
                // Restarts dostal_anim from normalized time 0, so repeated hits replay it from the
                // start.
                mojAnimator.Play("dostal_anim", -1, 0.0f);
                wylaczEfekt();
            }
            else if (nazwaAnim == 7)
            {
                mojAnimator.Play("die_anim");
            }

        }





    }

    /// <summary>
    /// Finds the child of wszystkieBronie named gameCtrl.nazwaWybranejBroni and caches its first
    /// child's ParticleSystem in ps so wylaczEfekt can stop it. Stop followed by Play restarts the
    /// effect from the beginning. If no child has that name, nothing plays and ps keeps the earlier
    /// system.
    /// </summary>
    void wlaczEfekt()
    {
        Transform bron = wszystkieBronie.Find(gameCtrl.nazwaWybranejBroni);
        if (bron == null)
        {
            return;
        }
        ps = bron.GetChild(0).GetComponent<ParticleSystem>();
        ps.Stop();
        ps.Play();
    }

    #region dzialaniawgrze

    /// <summary>
    /// Grenade hits reuse the player-damage path, passing the sender's actor ID as the killer ID.
    /// </summary>
    [PunRPC]
    private void dostalZGranata(PhotonMessageInfo info)
    {
        graczDostalOdInnegoGracza(info.sender.ID);
    }

    /// <summary>
    /// Bot damage removes a random 5 to 9 HP, since the int Random.Range upper bound is exclusive.
    /// At zero, the buffered zniszczCollBot removes the collider on other clients, including later
    /// joiners. No points are given and no flags are dropped.
    /// </summary>
    [PunRPC]
    private void graczDostalOdBota()
    {
        int los = UnityEngine.Random.Range(5, 10);
        hpWartosc -= los;
        hp.text = hpWartosc + " HP";
        pasekEnergii.transform.localScale = new Vector3(hpWartosc / 100f, 1, 1);

        if (hpWartosc <= 0)
        {
            pv.RPC("zniszczCollBot", PhotonTargets.OthersBuffered);
            pasekEnergii.transform.localScale = Vector3.zero;
            hp.text = "0 HP";
            mojAnimator.Play("die_anim");
            canvas.gameObject.SetActive(false);
            // Child 0 is enabled on death and disabled again by restartLevel.
            transform.GetChild(0).gameObject.SetActive(true);
            // Invoke finds restartLevel by its name string, so the method name and this string
            // must stay identical.
            Invoke("restartLevel", 3);
        }
    }

    /// <summary>
    /// Takes the attacker's actor ID as an object so the grenade path and direct RPCs can share it,
    /// then removes 5 to 9 HP. At 8 HP, a hit of 9 leaves -1, which triggers death and shows 0 HP.
    /// Depending on the room mode, it then drops carried flags (mode "0"), gives the other team a
    /// point (mode "1") or credits the attacker (mode "2").
    /// </summary>
    [PunRPC]
    private void graczDostalOdInnegoGracza(object id)
    {
        int los = UnityEngine.Random.Range(5, 10);
        hpWartosc -= los;
        hp.text = hpWartosc + " HP";
        pasekEnergii.transform.localScale = new Vector3(hpWartosc / 100f, 1, 1);

        if (hpWartosc <= 0)
        {
            // The cast requires the boxed value to be an int. The ID is passed on so that only the
            // attacker's client runs aktualnijStats.
            int myId = (int)id;
            pv.RPC("zniszczColl", PhotonTargets.OthersBuffered, myId);
            pasekEnergii.transform.localScale = Vector3.zero;
            hp.text = "0 HP";
            mojAnimator.Play("die_anim");
            canvas.gameObject.SetActive(false);
            transform.GetChild(0).gameObject.SetActive(true);


            /////////////upuszczanie flagi///////

            var hashtable = PhotonNetwork.room.customProperties;
            string rodzajGry = (string)hashtable["m"];

            if (rodzajGry == "0")
            {
                // The dying player's team decides which flag is checked alone. A red player
                // holding both drops red 5 units and blue 10 units along world forward; holding
                // only red drops red. The blue branch mirrors this.
                if ((int)PhotonNetwork.player.customProperties["kolorFlagi"] == 0)
                {

                    //upuść drugą flage			
                    if (prawaReka.GetChild(0).gameObject.activeInHierarchy && prawaReka.GetChild(1).gameObject.activeInHierarchy)
                    {
                        //upuść dwie flagi
                        PhotonNetwork.Instantiate("flaga_czerwona", transform.position + Vector3.forward * 5, Quaternion.identity, 0);

                        PhotonNetwork.Instantiate("flaga_niebieska", transform.position + Vector3.forward * 10, Quaternion.identity, 0);

                    }
                    else if (prawaReka.GetChild(0).gameObject.activeInHierarchy)
                    {
                        //upusc tylko czerwoną
                        PhotonNetwork.Instantiate("flaga_czerwona", transform.position + Vector3.forward * 5, Quaternion.identity, 0);
                    }

                }
                else
                {
                    if (prawaReka.GetChild(0).gameObject.activeInHierarchy && prawaReka.GetChild(1).gameObject.activeInHierarchy)
                    {
                        //upuść dwie flagi
                        PhotonNetwork.Instantiate("flaga_czerwona", transform.position + Vector3.forward * 5, Quaternion.identity, 0);

                        PhotonNetwork.Instantiate("flaga_niebieska", transform.position + Vector3.forward * 10, Quaternion.identity, 0);

                    }
                    else if (prawaReka.GetChild(1).gameObject.activeInHierarchy)
                    {
                        //upusc tylko niebieską
                        PhotonNetwork.Instantiate("flaga_niebieska", transform.position + Vector3.forward * 5, Quaternion.identity, 0);
                    }
                }


                // After any drop, both hand flags are hidden and flagaAktywna becomes 3, so remote
                // copies hide them on the next packet.
                if (prawaReka.GetChild(0).gameObject.activeInHierarchy || prawaReka.GetChild(1).gameObject.activeInHierarchy)
                {
                    foreach (Transform child in prawaReka)
                    {
                        child.gameObject.SetActive(false);
                    }
                    flagaAktywna = 3;
                }
            }
            else if (rodzajGry == "1")
            {
                // Mode "1": a red player's death gives blue a point and sets dlaKogoPkt to 1, and
                // a blue player's death gives red a point with dlaKogoPkt 0. The room change then
                // drives the +1 banner in OnPhotonCustomRoomPropertiesChanged.
                if ((int)pv.owner.customProperties["kolorFlagi"] == 0)
                {
                    var hashtable2 = PhotonNetwork.room.customProperties;
                    int punktyField = (int)hashtable2["blue"];
                    punktyField += 1;
                    hashtable2["blue"] = punktyField;
                    hashtable2["dlaKogoPkt"] = 1;
                    PhotonNetwork.room.SetCustomProperties(hashtable);

                }
                else
                {
                    var hashtable2 = PhotonNetwork.room.customProperties;
                    int punktyField = (int)hashtable2["red"];
                    punktyField += 1;
                    hashtable2["red"] = punktyField;
                    hashtable2["dlaKogoPkt"] = 0;
                    PhotonNetwork.room.SetCustomProperties(hashtable2);
                    //dodaj punkt czerwonemu

                }
            }
            else if (rodzajGry == "2")
            {

                // The Player tag works as a once-per-life guard. It becomes Untagged after scoring
                // and is restored by restartLevel, so further hits before the exit add no more
                // points.
                if (transform.tag == "Player") //poprawka pojawiania się sraczkow i nie doliczania
                {
                    var hashtable4 = PhotonNetwork.room.customProperties;

                    // PhotonPlayer.Find looks up the attacker by actor ID; their <name>_name entry
                    // goes up by one and dlaKogoPkt takes their name. For example, P_name goes
                    // from 2 to 3 and dlaKogoPkt becomes P.
                    int punktyField = (int)hashtable4[PhotonPlayer.Find((int)id).name + "_name"];
                    punktyField += 1;
                    hashtable4[PhotonPlayer.Find((int)id).name + "_name"] = punktyField;
                    hashtable4["dlaKogoPkt"] = PhotonPlayer.Find((int)id).name;
                    PhotonNetwork.room.SetCustomProperties(hashtable4);
                    transform.tag = "Untagged";
                }
            }


            // Leaves the match for the stats scene after 3 seconds.
            Invoke("restartLevel", 3);
        }

        else
        {
            // Non-lethal hits only play the hit reaction; the HP text and bar were already updated
            // above.
            mojAnimator.Play("dostal_anim", -1, 0.0f);
        }
    }

    /// <summary>
    /// Runs on other clients as a buffered call. Only the client whose actor ID matches the killer,
    /// and which still has this copy's collider, sends aktualnijStats to itself through
    /// PhotonPlayer.Find. Once the collider is destroyed, later calls find bc false and grant
    /// nothing.
    /// </summary>
    [PunRPC]
    private void zniszczColl(int idOfPlayer)
    {
        if (bc && idOfPlayer == PhotonNetwork.player.ID)
        {
            //aktualizuj staty (raz: tylko u zabójcy).		
            pv.RPC("aktualnijStats", PhotonPlayer.Find(idOfPlayer));
        }


        Destroy(bc);
    }

    /// <summary>
    /// Bot kills only remove the remote collider; no stats are awarded.
    /// </summary>
    [PunRPC]
    private void zniszczCollBot()
    {
        if (bc)
        {
            Destroy(bc);
        }
    }

    /// <summary>
    /// Rewards the killer's local prefs with 5 to 14 exp and 1 to 9 coins, since the upper bounds
    /// are exclusive. Exp is checked before adding: at 100 or more the level rises and exp resets
    /// to 0, and that kill's exp goes only into expGained. For example, exp 97 plus 8 gives 105,
    /// and the next kill raises the level.
    /// </summary>
    [PunRPC]
    private void aktualnijStats()
    {
        int expEarned = UnityEngine.Random.Range(5, 15);

        //aktualizuj exp za zabicie wroga
        PlayerPrefs.SetInt("expGained", PlayerPrefs.GetInt("expGained") + expEarned);
        //zmierz czy nie zwiekszyc lva
        if (PlayerPrefs.GetInt("exp") >= 100)
        {
            PlayerPrefs.SetInt("lvlOfPlayer", PlayerPrefs.GetInt("lvlOfPlayer") + 1);
            PlayerPrefs.SetInt("exp", 0);
        }
        else
        {
            PlayerPrefs.SetInt("exp", PlayerPrefs.GetInt("exp") + expEarned);
        }
        //aktualizuj monety za zabicie wroga
        int moneyEarned = UnityEngine.Random.Range(1, 10);

        PlayerPrefs.SetInt("coinsEarned", PlayerPrefs.GetInt("coinsEarned") + moneyEarned);
        PlayerPrefs.SetInt("monety", PlayerPrefs.GetInt("monety") + moneyEarned);

        PlayerPrefs.SetInt("killedEnemies", PlayerPrefs.GetInt("killedEnemies") + 1);
    }



    /// <summary>
    /// Resets tag, position, HP and visuals, then disconnects from Photon and loads the stats
    /// scene, which replaces the current scene.
    /// </summary>
    private void restartLevel()
    {
        transform.tag = "Player";
        transform.position = Vector3.zero;
        canvas.gameObject.SetActive(true);
        transform.GetChild(0).gameObject.SetActive(false);
        hpWartosc = 100;
        hp.text = hpWartosc + " HP";
        pasekEnergii.transform.localScale = new Vector3(hpWartosc / 100f, 1, 1);
        mojAnimator.Play("idle");
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene("stats");
    }

    /// <summary>
    /// Stops the last effect started by wlaczEfekt; ps stays null until one has played.
    /// </summary>
    void wylaczEfekt()
    {
        if (ps != null)
        {
            ps.Stop();
        }
    }

    #endregion

    /// <summary>
    /// Photon callback for a lost connection; it sends the player to the stats scene.
    /// </summary>
    void OnConnectionFail()
    {
        SceneManager.LoadScene("stats");
    }

    /// <summary>
    /// Runs on every copy, so each client checks the connection and timer itself; only the owner
    /// reads input and moves.
    /// </summary>
    void FixedUpdate()
    {

        if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
        {
            SceneManager.LoadScene("stats");
        }

        //czas gry odliczanie.
        if (TIME > 1f)
        {
            // TIME needs a starting value above 1 for timer values to be copied. Once reamingTime
            // is copied as 1 or less, this branch stops and the else branch runs on every step.
            TIME = (float)timer.reamingTime;
            odliczanyCzas.text = string.Format("Remaining time: {0:0.000}", timer.reamingTime);
        }
        else
        {
            odliczanyCzas.text = "Remaining time: 0.0";
            // Each copy writes koniecGry at most once, guarded by wylacz. The room change then
            // reaches OnPhotonCustomRoomPropertiesChanged on every client.
            if (wylacz == false)
            {
                Hashtable hash = PhotonNetwork.room.customProperties;
                hash["koniecGry"] = true;
                PhotonNetwork.room.SetCustomProperties(hash);
                wylacz = true;
            }
        }


        if (pv.isMine)
        {
            Vector3 keyboardInput = new Vector3(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical"), 0f);
            // A squared magnitude over 0.001 ignores joystick input shorter than about 0.03.
            if (keyboardInput.sqrMagnitude > 0.001f && jetpackBool == false)
            {
                if (!mojAnimator.GetBool("biegnie"))
                {
                    mojAnimator.SetBool("biegnie", true);
                }
                // SimpleMove applies gravity and ignores y. Input x and y become local x and z,
                // scaled by _speedMovement.
                _rBody.SimpleMove(transform.TransformDirection(keyboardInput.x, 0f, keyboardInput.y) * _speedMovement);
                if (!koniecSkoku)
                {
                    // Extra downward move at 9.81 units per second, skipped while lecDoGory is
                    // lifting the player.
                    _rBody.Move(Vector3.down * 9.81f * Time.deltaTime);
                }
            }
            else if (keyboardInput.sqrMagnitude > 0.001f && jetpackBool == true)
            {
                if (!mojAnimator.GetBool("biegnie"))
                {
                    mojAnimator.SetBool("biegnie", true);
                }
                // Jetpack motion follows the camera's orientation at 0.25 per step, so camera
                // pitch can tilt it up or down; no gravity is applied.
                _rBody.Move(Camera.main.transform.TransformDirection(keyboardInput.x, 0f, keyboardInput.y) * 0.25f);
            }
            else if (jetpackBool == false)
            {
                if (mojAnimator.GetBool("biegnie"))
                {
                    mojAnimator.SetBool("biegnie", false);
                }
                if (!koniecSkoku)
                {
                    _rBody.Move(Vector3.down * 9.81f * Time.deltaTime);
                }
            }
            // Falling below globalData.dane.ponizejPowierzchni calls hpGracza with the negative of
            // globalData.dane.hpWartosc, a value separate from this object's hpWartosc.
            if (transform.position.y <= globalData.dane.ponizejPowierzchni)
            {
                globalData.dane.hpGracza(-globalData.dane.hpWartosc);
            }
        }
        else
        {
            // Remote copies turn their nickname and health bar toward the local main camera.
            nickname.transform.LookAt(Camera.main.transform);
            pasekEnergiiParent.transform.LookAt(Camera.main.transform);
        }
    }

    /// <summary>
    /// The master client lowers TIME by one per call, raises koniecGry once at 0, and publishes
    /// TIME in room key c. Every client then shows c.
    /// </summary>
    private void odswiezCzas()
    {
        if (PhotonNetwork.player.isMasterClient)
        {
            Hashtable hashCzas = PhotonNetwork.room.customProperties;
            if (TIME > 0)
            {
                TIME -= 1;
            }
            else
            {
                if (wylacz == false)
                {
                    Hashtable hash = PhotonNetwork.room.customProperties;
                    hash["koniecGry"] = true;
                    PhotonNetwork.room.SetCustomProperties(hash);
                    wylacz = true;
                }
            }
            hashCzas["c"] = TIME;
            PhotonNetwork.room.SetCustomProperties(hashCzas);
        }

        //wyswietlj czas na ekranie.
        var hashtable3 = PhotonNetwork.room.customProperties;
        // ToString on c requires the key to exist in room properties, which only a master-client
        // call sets.
        odliczanyCzas.text = "TIME LEFT: " + hashtable3["c"].ToString() + " sek";
    }

    /// <summary>
    /// Each frame, yPos grows by deltaTime and the player rises by that running total, so the rise
    /// speeds up until yPos passes wartoscPodskoku. At 60 fps with a 0.3 limit it runs about 19
    /// frames and rises about 3.2 units. koniecSkoku holds off FixedUpdate's downward pull
    /// meanwhile.
    /// </summary>
    private IEnumerator lecDoGory()
    {
        koniecSkoku = true;

        while (yPos <= wartoscPodskoku)
        {
            yPos += Time.deltaTime;
            transform.position = new Vector3(transform.position.x, transform.position.y + yPos, transform.position.z);
            yield return null;
        }
        koniecSkoku = false;
        yPos = 0f;
    }

    /// <summary>
    /// Starts a 0.3 lift only while the controller is grounded; calls made in the air are ignored.
    /// </summary>
    public void podskok()
    {
        if (_rBody.isGrounded)
        {
            wartoscPodskoku = 0.3f;
            StartCoroutine("lecDoGory");
        }
    }

    /// <summary>
    /// Turning the jetpack on starts a 0.5 lift and hides skok; turning it off only shows skok
    /// again. The 0.5 limit is also set on turn-off, which affects a lift still running.
    /// </summary>
    public void jetpack()
    {
        wartoscPodskoku = 0.5f;
        if (jetpackBool == false)
        {
            StartCoroutine("lecDoGory");
            skok.SetActive(false);
        }
        else
        {
            skok.SetActive(true);
        }
        jetpackBool = !jetpackBool;
    }

    /// <summary>
    /// Runs on every client after any room property change, including timer key c. Mode "2" uses
    /// per-player &lt;name&gt;_name scores with dlaKogoPkt holding a name; other modes use red and
    /// blue team totals with dlaKogoPkt 0 or 1. A score equal to SCORE wins early; once koniecGry
    /// is true, the highest score wins.
    /// </summary>
    private void OnPhotonCustomRoomPropertiesChanged()
    {
        //sprawdzanie wygranej i zmiany punktacji
        wynik = PhotonNetwork.room.customProperties;

        var hashtable = PhotonNetwork.room.customProperties;
        string rodzajGry = (string)hashtable["m"];

        if (rodzajGry == "2")
        {
            // dlaKogoPkt stays -1 until the first kill, so ToString gives "-1" and the no-point
            // branch runs.
            string dlaKogoPoPunkcie = wynik["dlaKogoPkt"].ToString();


            int score = 0;
            if (wynik.ContainsKey(dlaKogoPoPunkcie + "_name") == true)
            {
                score = (int)wynik[dlaKogoPoPunkcie + "_name"];
            }

            if (dlaKogoPoPunkcie != "-1")
            {
                // Early win when the last scorer reaches SCORE before koniecGry is set.
                if (score == SCORE && (bool)wynik["koniecGry"] == false)
                {

                    timeout.gameObject.SetActive(true);
                    timeout.transform.GetChild(0).gameObject.SetActive(false);
                    Text end = timeout.transform.GetChild(1).GetComponent<Text>();
                    end.text = (string)wynik["dlaKogoPkt"] + " HAS WON THE MATCH";
                    end.color = Color.red;

                    StartCoroutine("wrocDoMenu");
                }
                else if ((bool)wynik["koniecGry"] == true)
                {

                    // Collects every <name>_name key and its score. Max and FindIndex pick the
                    // first highest, so a tie goes to whichever key the hashtable enumerates
                    // first.
                    foreach (object key in wynik.Keys)
                    {
                        if (key.ToString().Contains("_name"))
                        {
                            wyniki.Add((string)key);
                            wynikiInt.Add((int)wynik[key.ToString()]);
                        }
                    }


                    int maxValue = wynikiInt.Max();
                    int index = wynikiInt.FindIndex(x => x == maxValue);

                    timeout.gameObject.SetActive(true);
                    timeout.transform.GetChild(0).gameObject.SetActive(false);
                    Text end = timeout.transform.GetChild(1).GetComponent<Text>();

                    string winner = wyniki[index];

                    // Removing the last 5 characters strips the _name suffix, so P_name becomes P.
                    end.text = winner.Remove(winner.Count() - 5) + " HAS WON THE MATCH";
                    end.color = Color.red;

                    // The win is counted only on the client whose own name matches the winner.
                    if (winner == PhotonNetwork.playerName + "_name")
                    {
                        PlayerPrefs.SetInt("won", PlayerPrefs.GetInt("won") + 1);
                    }

                    StartCoroutine("wrocDoMenu");
                    return;
                }

                //wyswietlenie info kto dostał Punkt.
                Text punk = plusOne.transform.GetChild(1).GetComponent<Text>();
                // The banner shows PLAYER: and the scorer's name, and wylaczInfo hides it after
                // about four seconds.
                Text punk2 = plusOne.transform.GetChild(2).GetComponent<Text>();
                punk2.text = "PLAYER:";
                punk.text = dlaKogoPoPunkcie;
                punk.color = Color.red;
                plusOne.SetActive(true);
                StartCoroutine("wylaczInfo");
            }
            else
            {
                // With no kill yet, the match ends with no winner only once TIME has dropped to 1
                // or less.
                if (TIME <= 1)
                {
                    Text end = timeout.transform.GetChild(1).GetComponent<Text>();
                    end.text = "THERE IS NO WINNER";
                    end.color = Color.yellow;
                    timeout.transform.GetChild(2).gameObject.SetActive(false); //wylacz wracanie.
                    timeout.SetParent(canvas);
                    timeout.gameObject.SetActive(true);
                    StartCoroutine("wrocDoMenu");
                }
            }
        }
        else
        {

            var hashtable2 = PhotonNetwork.room.customProperties;

            // Both casts need the red and blue keys, which the first owner's OnEnable adds.
            int red = (int)hashtable2["red"];
            int blue = (int)hashtable2["blue"];

            // Red is checked before blue, so if both equal SCORE in the same change, red is
            // announced.
            if (red == SCORE && (bool)wynik["koniecGry"] == false)
            {
                //send info.
                timeout.gameObject.SetActive(true);
                timeout.transform.GetChild(0).gameObject.SetActive(false);
                Text end = timeout.transform.GetChild(1).GetComponent<Text>();
                end.text = "RED TEAM HAS WON THE MATCH";
                end.color = Color.red;

                if (rodzajFlagi == 0)
                {
                    // The won pref rises only on clients whose rodzajFlagi matches the winning
                    // team.
                    PlayerPrefs.SetInt("won", PlayerPrefs.GetInt("won") + 1);
                }

                StartCoroutine("wrocDoMenu");
            }
            else if (blue == SCORE && (bool)wynik["koniecGry"] == false)
            {
                //send info.
                timeout.gameObject.SetActive(true);
                timeout.transform.GetChild(0).gameObject.SetActive(false);
                Text end = timeout.transform.GetChild(1).GetComponent<Text>();
                end.text = "BLUE TEAM HAS WON THE MATCH";
                end.color = Color.blue;

                if (rodzajFlagi == 1)
                {
                    PlayerPrefs.SetInt("won", PlayerPrefs.GetInt("won") + 1);
                }

                StartCoroutine("wrocDoMenu");
            }
            else if ((bool)wynik["koniecGry"] == false)
            {
                // dlaKogoPkt holds 0, 1 or the starting -1 here. With -1 no banner is shown, but
                // wylaczInfo still runs.
                int colorFlag = (int)wynik["dlaKogoPkt"];

                if (colorFlag == 0)
                {
                    Text punk = plusOne.transform.GetChild(1).GetComponent<Text>();
                    punk.text = "RED";
                    punk.color = Color.red;
                    plusOne.SetActive(true);
                }
                else if (colorFlag == 1)
                {
                    Text punk = plusOne.transform.GetChild(1).GetComponent<Text>();
                    punk.text = "BLUE";
                    punk.color = Color.blue;
                    plusOne.SetActive(true);
                }
                StartCoroutine("wylaczInfo");
            }
            else
            {
                // Time-out result: the higher team total wins. Equal totals, including 0 to 0,
                // give no winner and hide child 2 of timeout.
                UIGry.SetActive(false);

                if (red > blue)
                {
                    Text end = timeout.transform.GetChild(1).GetComponent<Text>();
                    end.text = "RED TEAM HAS WON THE MATCH";
                    end.color = Color.red;

                    if (rodzajFlagi == 0)
                    {
                        PlayerPrefs.SetInt("won", PlayerPrefs.GetInt("won") + 1);
                    }
                }
                else if (blue > red)
                {
                    Text end = timeout.transform.GetChild(1).GetComponent<Text>();
                    end.text = "BLUE TEAM HAS WON THE MATCH";
                    end.color = Color.blue;

                    if (rodzajFlagi == 1)
                    {
                        PlayerPrefs.SetInt("won", PlayerPrefs.GetInt("won") + 1);
                    }
                }
                else
                {
                    Text end = timeout.transform.GetChild(1).GetComponent<Text>();
                    end.text = "THERE IS NO WINNER";
                    end.color = Color.yellow;
                    timeout.transform.GetChild(2).gameObject.SetActive(false); //wylacz wracanie.
                }

                timeout.SetParent(canvas);
                timeout.gameObject.SetActive(true);



                StartCoroutine("wrocDoMenu");
            }

        }
    }

    /// <summary>
    /// Counts down about four seconds of frame time, then hides plusOne and clears both texts.
    /// Overlapping calls each run their own countdown, so the first to finish hides the banner.
    /// </summary>
    private IEnumerator wylaczInfo() //+1 party ( podaj kolor druzyny dostającej punkta po zabiciu).
    {
        float time = 4;
        while (time >= 0)
        {
            time -= Time.deltaTime;
            yield return null;
        }

        plusOne.SetActive(false);
        Text punk = plusOne.transform.GetChild(1).GetComponent<Text>();
        Text punk2 = plusOne.transform.GetChild(2).GetComponent<Text>();
        punk2.text = string.Empty;
        punk.text = string.Empty;
    }

    /// <summary>
    /// Waits five seconds, then leaves the room, disconnects and loads stats. Each announcement
    /// starts its own copy of this coroutine.
    /// </summary>
    private IEnumerator wrocDoMenu()
    {
        yield return new WaitForSeconds(5f);
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene("stats");
    }
}
