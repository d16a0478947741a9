/*
 * Each time the object is enabled, waits 1.25 seconds, then plays its AudioSource and Animation if
 * present.
 */
using UnityEngine;
using System.Collections;

public class highlightPause : MonoBehaviour {

	private AudioSource soundLoop;
	private Animation anim;

	void Start() {
		soundLoop = GetComponent<AudioSource>();
		anim	  = GetComponent<Animation>();
	}
	void OnEnable()
	{
		// Start runs after the first OnEnable, but the components are fetched well before the
		// delay ends.
		StartCoroutine("Pause");
	}

	IEnumerator Pause()
	{
		yield return new WaitForSeconds(1.25f);
		if (soundLoop != null) {
			soundLoop.Play();
		}
		if (anim != null) {
			anim.Play();
		}
	}
}
