/*
 * Moves the owned object across the x-z plane while the main camera's InputToEvent reports a drag.
 * The position is stored when a drag begins, and each frame the object eases toward that stored
 * point shifted by the drag vector times factor.
 */
using UnityEngine;

public class ClickAndDrag : Photon.MonoBehaviour {
    Vector3 camOnPress;
    bool following;
    float factor = -0.1f;

    void Update() {
        if (!photonView.isMine) return;
        // This is looked up every frame, and the method does nothing when the main camera has no
        // InputToEvent.
        InputToEvent inputEvent = Camera.main.GetComponent<InputToEvent>();

        if (inputEvent == null) return;

        if (!following) {
            if (inputEvent.Dragging) {
                camOnPress = transform.position;
                following = true;
            } else return;
        } else {
            if (inputEvent.Dragging) {
                // based on drag 'distance' and the x,z scrolling factor, we move the camera
                Vector3 pos = camOnPress - new Vector3((inputEvent.DragVector).x, 0f, (inputEvent.DragVector).y) * factor;

                // we move the camera a bit towards the new position (interpolation) to make the moves smooth
                transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * 0.5f);
            } else {
                // Clearing the state lets the next drag start again from wherever the object is
                // then.
                camOnPress = Vector3.zero;
                following = false;
            }
        }
    }
}
