/*
 * Loads build scene 1 in the background while showing a percentage and spinning an icon, then
 * allows activation once progress reaches 0.9.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Zalmera
{
    /// <summary>
    /// Main scene.
    /// </summary>
    public class MainScene : MonoBehaviour {
		
		public TextMesh txt;
		public SpriteRenderer srLoading;

		IEnumerator Start () {
			yield return new WaitForEndOfFrame ();
			AsyncOperation async = SceneManager.LoadSceneAsync (1);
			async.allowSceneActivation = false;
			txt.text = "0";
			while (async.progress < 0.9f) {
				txt.text = (int)(async.progress * 100) + "%";
				// Adds 100 degrees per second about the Z axis, whatever the frame rate.
				srLoading.transform.localRotation = Quaternion.Euler (srLoading.transform.localRotation.eulerAngles + Vector3.forward * 100 * Time.deltaTime);
				
                yield return null;
			}
			async.allowSceneActivation = true;
		}
	}
}
