// Stands in for the asset-store shark character: hit points, a hit and a death animation.
using UnityEngine;

public class SharkCharacter : MonoBehaviour
{
	public int hp = 100;

	public void Hit() { GetComponent<Animator>().Play("hit"); }

	public void Death()
	{
		GetComponent<Animator>().Play("death");
		GetComponent<Collider>().enabled = false;
	}
}
