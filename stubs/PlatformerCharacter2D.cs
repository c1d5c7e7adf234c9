// Stands in for the standard-assets 2D platformer character that Platformer2DUserControl drives.
using UnityEngine;

namespace UnityStandardAssets.Copy._2D
{
	public class PlatformerCharacter2D : MonoBehaviour
	{
		public float maxSpeed = 10f;
		public float jumpSpeed = 12f;

		// Runs at move * maxSpeed, jumps only when grounded, faces the run direction.
		public void Move(float move, bool jump)
		{
			Rigidbody2D rb = GetComponent<Rigidbody2D>();
			rb.velocity = new Vector2(move * maxSpeed, jump && Grounded() ? jumpSpeed : rb.velocity.y);
			Vector3 s = transform.localScale;
			if (move > 0f && s.x < 0f || move < 0f && s.x > 0f)
			{
				s.x = -s.x;
				transform.localScale = s;
			}
		}

		// grounded: its collider stands on another solid 2D collider
		bool Grounded()
		{
			Bounds me = GetComponent<Collider2D>().bounds;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				Bounds b = c.bounds;
				if (c.gameObject != gameObject && !c.isTrigger && me.min.x < b.max.x && me.max.x > b.min.x && Mathf.Abs(me.min.y - b.max.y) < 0.05f)
					return true;
			}
			return false;
		}
	}
}
