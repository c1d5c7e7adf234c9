/*
 * Destroys the object over the network when its owner clicks it twice within 0.2 seconds; clicks
 * from clients that do not own it are ignored.
 */
using UnityEngine;

/// <summary>
/// Destroys the GO when you double-click it.
/// </summary>
public class OnDoubleclickDestroy : Photon.MonoBehaviour
{
    private float timeOfLastClick;
    private const float ClickDeltaForDoubleclick = 0.2f;

    private void OnClick()
    {
        if (!photonView.isMine)
        {
            return;
        }

        // Clicks at 3.00 s and 3.15 s are 0.15 s apart, below 0.2, so the object is destroyed.
        // timeOfLastClick starts at 0, so a single click in the first 0.2 s of play also counts.
        if (Time.time - this.timeOfLastClick < OnDoubleclickDestroy.ClickDeltaForDoubleclick)
        {
            PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            this.timeOfLastClick = Time.time;
        }
    }
}
