/*
 * Gooo starts Launch, which shrinks the sprite, moves it to Outside, and aims it 2 units up with a
 * random sideways offset of up to 0.6. It then slides there linearly: i grows by deltaTime * 2.5,
 * so the flight lasts 0.4 seconds whatever the frame rate. At the end it spawns particle
 * (destroyed after 5 seconds), restores the position and rotation saved in Start, and deactivates
 * itself.
 */
using UnityEngine;
using System.Collections;

public class Firework : MonoBehaviour {

	public GameObject particle;

	private Vector3 startPos;

	private Quaternion saveRotation;

	public bool Done = true;

	public Transform Outside;

	private GameObject ob;

	IEnumerator Launch () {
		Done = false;
		var target = transform.position + Vector3.up * 10f + Vector3.right * Random.Range (-10, 10);
		var dir = target - transform.position;
		var angle = Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg;
		angle -= 90;
		transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
		var i = 0f;
		transform.localScale = new Vector3 (0.5f, 0.5f, 1);
		transform.position = Outside.position;
		target = transform.position + Vector3.up * 2f + Vector3.right * Random.Range (-.6f, .6f);
		dir = target - transform.position;
		angle = Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg;
		angle -= 90;
		transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
		i = 0f;
		while (i < 1) {
			i += Time.deltaTime * 2.5f;
			transform.position = Vector3.Lerp (Outside.position, target, i);
			yield return null;
		}

		ob = Instantiate (particle, transform.position, Quaternion.identity);
		Destroy (ob, 5f);
		transform.localScale = new Vector3 (1, 1, 1);
		transform.position = startPos;
		transform.rotation = saveRotation;
		gameObject.SetActive (false);
		Done = true;
	}

	public void Gooo () {
		StartCoroutine (Launch ());
	}

	// Use this for initialization
	void Start () {
		startPos = transform.position;
		saveRotation = transform.rotation;
	}
}
