/*
 * Makes a networked object's Rigidbody or Rigidbody2D kinematic on every client that does not own
 * it, so only the owner's physics moves it.
 */
using UnityEngine;

/// <summary>Put this on a GameObject that should initialize differently, depending on being owned by this client or someone else.</summary>
[RequireComponent(typeof(PhotonView))]
public class OnAwakePhysicsSettings : Photon.MonoBehaviour
{
    public void Awake()
    {
        // turn off physics simulation for remote owned objects
        if (!photonView.isMine)
        {
            Rigidbody rb3d = this.GetComponent<Rigidbody>();
            if (rb3d != null)
            {
                rb3d.isKinematic = true;
            }
            else
            {
                // The 2D body is checked only when there is no 3D Rigidbody, and ownership is read
                // once here in Awake.
                Rigidbody2D rb2d = this.GetComponent<Rigidbody2D>();
                if (rb2d != null)
                {
                    rb2d.isKinematic = true;
                }
            }
        }

    }
}
