/*
 * Mirrors collected hearts in a row of slots. At start the slots are filled up to GameManager's
 * count, and each newly earned heart is animated into the first empty slot. A full row plays the
 * gift sound when checked, and a gift-box click empties a full bar. Each slot's active flag is the
 * state the handlers share.
 */
using UnityEngine;
using System.Collections.Generic;
using Zalmera;

namespace Zalmera
{
    /// <summary>
    /// Ui heart bar.
    /// </summary>
    public class UIHeartBar : MonoBehaviour {

        public List<GameObject> hearts = new List<GameObject>();

        void Start () {
            PopulateHeartsBar();
            EventsManager.Instance.OnMoveHeart += HandleMoveHeart;
            EventsManager.Instance.OnCheckHeartBar += HandleCheckHeartBar;
            EventsManager.Instance.OnClickGiftBox += HandleClickGift;
        }

        void OnDestroy (){
            EventsManager.Instance.OnMoveHeart -= HandleMoveHeart;
            EventsManager.Instance.OnCheckHeartBar -= HandleCheckHeartBar;
            EventsManager.Instance.OnClickGiftBox -= HandleClickGift;
        }

        private void PopulateHeartsBar(){
            for (int i = 0; i < hearts.Count; i++) {
                // For example, with 3 hearts and 5 slots, slots 0 to 2 are shown and 3 and 4 are
                // hidden.
                if (i < GameManager.Instance.HeartsCollected) {
                    hearts [i].gameObject.SetActive (true);
                    hearts [i].GetComponent<UnityEngine.UI.Image>().enabled = true;
                } else {
                    hearts [i].gameObject.SetActive (false);
                    hearts [i].GetComponent<UnityEngine.UI.Image>().enabled = false;
                }
            }
        }

        private void HandleCheckHeartBar(){
            for (int i = 0; i < hearts.Count; i++) {
                // Any inactive slot means the bar is not full, so the sound plays only when every
                // slot is active.
                if(!hearts[i].activeSelf) return;
            }
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "Win Gift Effect");
        }

        private void HandleClickGift(){
            if(GameManager.Instance.HeartsBarIsFull){
                foreach(var heart in hearts){
                    heart.SetActive(false);
                    heart.GetComponent<UnityEngine.UI.Image>().enabled = false;
                }
            }
        }

        private void HandleMoveHeart (GameObject go) {
            int index = 0;
            for (int i = 0; i < hearts.Count; i++) {
                // The slot is activated before the heart flies there, so the next heart picks the
                // following slot. If every slot is already active, index stays 0.
                if (!hearts [i].activeSelf) {
                    hearts [i].gameObject.SetActive (true);
                    index = i;
                    break;
                }
            }
            go.GetComponent<Heart> ().AnimGoToSlot (hearts [index].transform);
        }
    }
}
