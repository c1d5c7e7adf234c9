// Stands in for Unity's Camera and Screen: a perspective camera through its transform and the screen size.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1920;
		public static int height { get; internal set; } = 1080;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		// the enabled camera on an active scene object tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.SceneObjects)
				{
					if (go.tag != "MainCamera")
						continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		// pixels per unit at distance 1
		float Focal { get { return Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = Focal;
			return new Vector3(Screen.width * 0.5f + l.x * f / l.z, Screen.height * 0.5f + l.y * f / l.z, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float f = Focal;
			Vector3 l = new Vector3((position.x - Screen.width * 0.5f) * position.z / f, (position.y - Screen.height * 0.5f) * position.z / f, position.z);
			return transform.position + transform.rotation * l;
		}

		// from the near plane through the screen point
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, (near - transform.position).normalized);
		}
	}
}
