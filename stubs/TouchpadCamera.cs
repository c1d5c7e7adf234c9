// Stands in for the touchpad camera rig scripts of the CnControls examples.
using CnControls;
using UnityEngine;

namespace Examples.Scenes.TouchpadCamera
{
	// Turns the rig by the touchpad axes ("Mouse X" yaw, "Mouse Y" pitch) and obrotPostaci to the same yaw.
	public class RotateCamera : MonoBehaviour
	{
		public float speed = 3f;
		public Transform obrotPostaci;

		void Update()
		{
			Vector3 e = transform.eulerAngles;
			e.y += CnInputManager.GetAxis("Mouse X") * speed;
			e.x -= CnInputManager.GetAxis("Mouse Y") * speed;
			// the character first: the rig may be its child
			if (obrotPostaci != null)
			{
				Vector3 o = obrotPostaci.eulerAngles;
				o.y = e.y;
				obrotPostaci.eulerAngles = o;
			}
			transform.eulerAngles = e;
		}
	}

	// Keeps the rig's pitch between min and max degrees.
	public class RotationConstraint : MonoBehaviour
	{
		public float min = -60f;
		public float max = 60f;

		void LateUpdate()
		{
			Vector3 e = transform.localEulerAngles;
			float x = e.x > 180f ? e.x - 360f : e.x;
			e.x = Mathf.Clamp(x, min, max);
			transform.localEulerAngles = e;
		}
	}
}
