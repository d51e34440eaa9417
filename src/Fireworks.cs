/*
 * Pressing the PickController launches every Firework in fires, plays the sound and switches off
 * the pick box so it cannot be pressed again. Reset runs 8 seconds later, turns the box back on
 * and reactivates the fireworks, each of which deactivated itself after launching.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera {

    public class Fireworks : MonoBehaviour {

        bool Launched = false;

        PickController pc;

        public Firework[] fires;


        void Reset () {
            pc.BoxColliderObj.enabled = true;
            foreach (var item in fires) {
                item.gameObject.SetActive (true);
            }
        }

        IEnumerator WaitAfterLaunch () {
            yield return new WaitForSeconds (2.4f);
        }

        void Launch () {
            pc.BoxColliderObj.enabled = false;
            foreach (var item in fires) {
                item.Gooo ();
            }
            SoundManager.Instance.Play (SoundManager.SoundType.Effect, "fireworks");
            StartCoroutine(WaitAfterLaunch());
            Invoke ("Reset", 8f);
        }

        // Use this for initialization
        void Start () {
            Help.FillComponent<PickController> (gameObject, ref pc);
            pc.OnMouseDown += Launch;
        }
    }

}
