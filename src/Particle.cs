/*
 * Play turns emission on for every system, using the sprite's sorting order, and turns it off 0.5
 * seconds later. Calling Play again cancels the pending Disable, which restarts that window.
 */
using UnityEngine;

public class Particle : MonoBehaviour {

	public ParticleSystem[] system;

	SpriteRenderer ren;

	// Use this for initialization
	void Start () {
		Help.FillComponent<SpriteRenderer> (gameObject, ref ren);
	}

	public void Enable () {
		CancelInvoke ("Disable");
		foreach (var item in system) {
			item.GetComponent<ParticleSystemRenderer> ().sortingOrder = ren.sortingOrder;
			var em = item.emission;
			em.enabled = true;
		}
	}

	public void Disable () {
		foreach (var item in system) {
			var em = item.emission;
			em.enabled = false;
		}
	}

	public void Play () {
		Enable ();
		Invoke ("Disable", 0.5f);
	}
}
