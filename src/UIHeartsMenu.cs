/*
 * Scales the hearts menu to zero on the main menu and to full size elsewhere. When asked to show,
 * it slides in through the animator's isVisible flag and hides itself three seconds later.
 */
using UnityEngine;
using System;
using Zalmera;

namespace Zalmera
{
    /// <summary>
    /// Ui hearts menu.
    /// </summary>
    public class UIHeartsMenu : MonoBehaviour {

        private bool isVisible;
        private Animator animator;

        void Start () {
            animator = GetComponent<Animator> ();
            EventsManager.Instance.OnLoadScene += HandleLoadScene;
            EventsManager.Instance.OnClickGiftBox += HandleClickGiftBox;
            EventsManager.Instance.OnShowHeartsMenu += HandleShowHeartsMenu;
        }

        void OnDestroy () {
            EventsManager.Instance.OnLoadScene -= HandleLoadScene;
            EventsManager.Instance.OnClickGiftBox -= HandleClickGiftBox;
            EventsManager.Instance.OnShowHeartsMenu -= HandleShowHeartsMenu;
        }

        private void HandleLoadScene(Scene.Type scene){
            if(scene == Scene.Type.MainMenu){
                transform.localScale = Vector3.zero;
            } else {
                transform.localScale = Vector3.one;
            }
        }
        
        public void HandleShowHeartsMenu () {
            // Cancelling first keeps a single pending hide, so repeated show events restart the
            // three-second timer.
            CancelInvoke("SetAnimation");
            isVisible = true;
            animator.SetBool ("isVisible", isVisible);
            Invoke("SetAnimation", 3f);
        }

        public void HandleClickGiftBox () {
            // Toggles visibility at once. If the menu just became visible, a hide is scheduled
            // three seconds later; if it just hid, it stays hidden.
            CancelInvoke("SetAnimation");
            SetAnimation();
            if(isVisible)
                Invoke("SetAnimation", 3f);
        }

        private void SetAnimation () {
            isVisible = !isVisible;
            animator.SetBool ("isVisible", isVisible);
        }
    }
}
