/*
 * Fires networked shots from muzzle points under robot. Each start method runs a coroutine that
 * spawns projectiles with PhotonNetwork.Instantiate at each muzzle in turn and, after the last
 * one, starts itself again, so firing goes on until przestanStrzelac stops every coroutine. The
 * bomb drop is a single shot with a two-second lockout, and the target methods aim or reset the
 * muzzles. Muzzles are found by their place in the hierarchy, so the child order of robot matters.
 */
using UnityEngine;
using System.Collections;

public class strzelanieZrobota_multi : Photon.PunBehaviour {

    public Transform robot;
    private bool canShoot = true;
    public void strzelajZbroni()
    {
        StartCoroutine("shooting");
    }
    /// <summary>
    /// Each child of robot is a gun whose child 0 is the muzzle; with three guns one pass takes
    /// 0.15 s.
    /// </summary>
    IEnumerator shooting()
    {
        for (int i = 0; i < robot.childCount; i++)
        {
            Transform t = robot.GetChild(i).GetChild(0);
            PhotonNetwork.Instantiate("naboj", t.position, t.rotation, 0);
            PhotonNetwork.Instantiate("FxMachinecunMuzzleFlash", t.position, t.rotation, 0);
            yield return new WaitForSeconds(0.05f);
        }
        // Starting a new coroutine keeps the cycle going; every start call adds another cycle
        // alongside any already running.
        StartCoroutine("shooting");
    }
    public void strzelajZf16()
    {
        StartCoroutine("f16minigun");
    }
    /// <summary>
    /// Here the muzzles are the direct children of robot's child 1, fired 0.1 s apart.
    /// </summary>
    IEnumerator f16minigun()
    {
        for (int i = 0; i < robot.GetChild(1).childCount; i++)
        {
            Transform t = robot.GetChild(1).GetChild(i);
            PhotonNetwork.Instantiate("naboj", t.position, t.rotation, 0);
            PhotonNetwork.Instantiate("FxMachinecunMuzzleFlash", t.position, t.rotation, 0);
            yield return new WaitForSeconds(0.1f);
        }
        StartCoroutine("f16minigun");
    }
    public void startRockets()
    {
        StartCoroutine("rockets");
    }
    IEnumerator rockets()
    {
        for (int i = 0; i < robot.GetChild(1).childCount; i++)
        {
            Transform t = robot.GetChild(1).GetChild(i);
            PhotonNetwork.Instantiate("MissilePodMissileMulti", t.position, t.rotation, 0);
            yield return new WaitForSeconds(0.5f);
        }
        StartCoroutine("rockets");
    }
    public void strzelajZczolgu()
    {
        StartCoroutine("tankShoot");
    }
    IEnumerator tankShoot()
    {
        Transform t = robot.GetChild(0).GetChild(0);
        PhotonNetwork.Instantiate("naboj", t.position, t.rotation, 0);
        PhotonNetwork.Instantiate("FxMachinecunMuzzleFlash", t.position, t.rotation, 0);
        yield return new WaitForSeconds(0.5f);
        StartCoroutine("tankShoot");
    }
    public void zrzucBombe()
    {
        if(canShoot)
        {
            // canShoot turns false now and resetBtnBomb turns it back after 2 s, so presses during
            // that time do nothing.
            canShoot = !canShoot;
            Transform t = robot.GetChild(0).GetChild(0);
            PhotonNetwork.Instantiate("bronie/granat", t.position, t.rotation, 0).GetComponent<obiektRzucany>().multi = true;
            Invoke("resetBtnBomb", 2);
        }
        
    }
    void resetBtnBomb()
    {
        canShoot = !canShoot;
    }
    public void setTargetTank(bool x,Transform target)
    {
		if (x) {
			
			Transform t = robot.GetChild (0).GetChild(0);
			t.LookAt (target.position);
		}
		else
		{
			// Without a target, the tank muzzle goes back to a fixed local angle.
			robot.GetChild(0).GetChild(0).localEulerAngles = new Vector3(0, 0, 90);
		}
    }
    public void setTarget(bool x, Transform target)
    {
		if (x) {
			for (int i = 0; i < robot.childCount; i++) {
				Transform t = robot.GetChild (i).GetChild (0);
				t.LookAt (target.position);
			}
		} else {
			robot.GetChild(0).GetChild(0).localEulerAngles = new Vector3(0,180, 0);
			robot.GetChild(1).GetChild(0).localEulerAngles = Vector3.zero;
			robot.GetChild(2).GetChild(0).localEulerAngles = Vector3.zero;
		}
       
    }
    public void przestanStrzelac()
    {
       
        StopAllCoroutines();
    }
}
