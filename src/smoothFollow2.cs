/*
 * Each frame, moves the camera one damped step toward a point above and behind (or in front of)
 * the target and turns it to face the target, either smoothly or at once.
 */
using UnityEngine;

public class smoothFollow2 : MonoBehaviour {
    public Transform target;
    public float distance = 3.0f;
    public float height = 3.0f;
    public float damping = 5.0f;
    public bool smoothRotation = true;
    public bool followBehind = true;
    public float rotationDamping = 10.0f;

    void Update() {
        Vector3 wantedPosition;
        // The offset is in the target's local space: with height 3 and distance 3 the goal is 3 up
        // and 3 back along its facing.
        if (followBehind)
            wantedPosition = target.TransformPoint(0, height, -distance);
        else
            wantedPosition = target.TransformPoint(0, height, distance);

        // Each frame covers deltaTime times damping of the gap, for example 0.02 × 5 = one tenth.
        transform.position = Vector3.Lerp(transform.position, wantedPosition, Time.deltaTime * damping);

        if (smoothRotation)
        {
            Quaternion wantedRotation = Quaternion.LookRotation(target.position - transform.position, target.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
        }
        else transform.LookAt(target, target.up);
    }
}
