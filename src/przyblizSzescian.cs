/*
 * Snaps this object next to a neighbouring object found by short raycasts at startup. Rays go 5
 * units along local forward, back, left and right. For each hit, the object moves to the hit
 * object's pivot plus the surface normal times a distance. Hits are applied in order, so a later
 * hit overrides an earlier one and the right ray has the final say.
 */
using UnityEngine;

public class przyblizSzescian : MonoBehaviour {
    float ilePrzesunac =2.5f;
    void Start () {
        RaycastHit hitForward;
        // The return value is ignored. A missed ray leaves the RaycastHit's collider null, which
        // the checks below rely on.
        Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hitForward, 5f);

        RaycastHit hitBack;
        Physics.Raycast(transform.position, transform.TransformDirection(Vector3.back), out hitBack, 5f);

        RaycastHit hitLeft;
        Physics.Raycast(transform.position, transform.TransformDirection(Vector3.left), out hitLeft, 5f);

        RaycastHit hitRight;
        Physics.Raycast(transform.position, transform.TransformDirection(Vector3.right), out hitRight, 5f);

        if (hitForward.collider != null) {
            // The plain 2.5 offset is used only when the hit collider's name contains "c_", its
            // tag lacks "x2", and this object is not both named and tagged with "x2".
            if (hitForward.collider.name.Contains("c_") && !hitForward.collider.tag.Contains("x2") && (!transform.name.Contains("x2") || !transform.tag.Contains("x2"))) {
                ilePrzesunac = 2.5f;
                // The position is based on the hit object's pivot, not the hit point. A pivot at
                // (0, 0, 10) with normal (0, 0, -1) gives (0, 0, 7.5).
                transform.position = hitForward.transform.position + hitForward.normal * ilePrzesunac;
            }
            else {
                ilePrzesunac = 2.5f;
                // In the other case, forward hits also shift 1.25 along world +X and back hits
                // 1.25 along world -X.
                transform.position = hitForward.transform.position + hitForward.normal * ilePrzesunac + new Vector3(1.25f,0f,0f);
            }
        }

        if (hitBack.collider != null) {
            if (hitBack.collider.name.Contains("c_") && !hitBack.collider.tag.Contains("x2") && (!transform.name.Contains("x2") || !transform.tag.Contains("x2"))) {
                ilePrzesunac = 2.5f;
                transform.position = hitBack.transform.position + hitBack.normal * ilePrzesunac;
            }
            else {
                ilePrzesunac = 2.5f;
                transform.position = hitBack.transform.position + hitBack.normal * ilePrzesunac + new Vector3(-1.25f, 0f, 0f);
            }
        }

        if (hitLeft.collider != null) {
            if (hitLeft.collider.name.Contains("c_") && !hitLeft.collider.tag.Contains("x2") && (!transform.name.Contains("x2") || !transform.tag.Contains("x2"))) {
                ilePrzesunac = 2.5f;
            }
            else {
                // Left and right hits use a wider 3.75 distance in the other case, instead of an X
                // shift.
                ilePrzesunac = 2.5f * 1.5f;
            }

            transform.position = hitLeft.transform.position + hitLeft.normal * ilePrzesunac;
        }

        if (hitRight.collider != null) {
            if (hitRight.collider.name.Contains("c_") && !hitRight.collider.tag.Contains("x2") && (!transform.name.Contains("x2") || !transform.tag.Contains("x2"))) {
                ilePrzesunac = 2.5f;
            }
            else {
                ilePrzesunac = 2.5f * 1.5f;
            }

            transform.position = hitRight.transform.position + hitRight.normal * ilePrzesunac;
        }
    }
}
