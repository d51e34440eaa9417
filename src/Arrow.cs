/*
 * Swaps the SpriteRenderer between s1 and s2 every wait seconds, forever, through a coroutine that
 * Start launches once.
 */
using UnityEngine;
using System.Collections;

public class Arrow : MonoBehaviour {

	SpriteRenderer ren;

	public Sprite s1, s2;

	public float wait;

	IEnumerator arrow()
	{


		while(true)
		{
			yield return new WaitForSeconds(wait);

			// Any sprite other than s1, including none, is replaced by s1.
			if(ren.sprite == s1)
				ren.sprite = s2;
			else
				ren.sprite = s1;
		}
	}




	void Start () {
				ren = gameObject.GetComponent<SpriteRenderer> ();



				StartCoroutine (arrow ());

	
	}
	

}
