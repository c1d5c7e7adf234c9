/*
 * Lets the player pick a character by tapping it. The tapped object's name is stored under the
 * wyborPostaci preference, which starts as "0".
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class wyborPostaciMulti : MonoBehaviour, IPointerDownHandler  {

	public Transform wyborPostaci;

	Animator anim;

	public AudioSource aSource;

	// Use this for initialization
	void Start()
	{
		PlayerPrefs.SetString("wyborPostaci", "0");
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		RaycastHit hit;

		Physics.Raycast(ray, out hit);


		if (hit.collider != null && hit.collider.tag == "Player")
		{
			PlayerPrefs.SetString("wyborPostaci", hit.collider.name);

			aSource.Play();

			// Cancels any earlier pending return to idle, so it cannot cut the new 0.467-second
			// reaction short.
			CancelInvoke();

			anim = hit.collider.GetComponent<Animator>();

			anim.Play("idle");

            anim.Play("dostal_anim");

            Invoke("podstawowaAnim", 0.467f);

			// Moves the marker along x only.
			wyborPostaci.transform.position = new Vector3(hit.collider.transform.position.x, wyborPostaci.transform.position.y, wyborPostaci.transform.position.z);
		}
	}

	void podstawowaAnim()
	{
		anim.Play("idle");
	}
}
