// Stands in for the vehicle package: the following camera that takes the touch buttons, and the car controller.
using UnityEngine;

public class VehicleCamera : MonoBehaviour
{
	public Transform target;
	public float distance = 6f;
	public float height = 2.5f;

	VehicleControl Car { get { return target.GetComponent<VehicleControl>(); } }

	public void CarAccelForward(float v) { Car.accel = v; }
	public void CarAccelBack(float v) { Car.back = v; }
	public void CarSteer(float v) { Car.steer = v; }

	void LateUpdate()
	{
		if (target == null)
			return;
		transform.position = target.position - target.forward * distance + Vector3.up * height;
		transform.LookAt(target);
	}
}

public class VehicleControl : MonoBehaviour
{
	// throttle, reverse (either sign means reverse) and steering (+ turns right)
	public float accel, back, steer;
	public float speed = 10f;
	public float turnSpeed = 60f;

	void FixedUpdate()
	{
		float dt = Time.fixedDeltaTime;
		Vector3 e = transform.eulerAngles;
		e.y += steer * turnSpeed * dt;
		transform.eulerAngles = e;
		transform.position += transform.forward * ((accel - Mathf.Abs(back)) * speed * dt);
	}
}
