/*
 * Runs a clickable limo that drives into and out of the scene and seats characters placed in its
 * container. A click on this object's PickController starts BringLimo or GoLimo, depending on
 * InFront. The Moving flag drops further clicks until the current drive ends. While driving, the
 * clickable colliders, the door's collider and the green button are switched off, and they are
 * restored when the coroutine finishes. At start, init loads every PushInLimo character into the
 * container while the limo is briefly active.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
    public class Limo : MonoBehaviour
    {
        private PickController pc;
        /// <summary>
        /// Set for the whole of a drive; while it is true, clicks are ignored.
        /// </summary>
        private bool Moving;
        /// <summary>
        /// True once the limo has been called in. It starts false, so the first click brings the
        /// limo.
        /// </summary>
        private bool InFront;
        public Transform Target;
        public Transform wheel1, wheel2;

        public Transform StartLimo, StopLimo;
        public GameObject LimoObject;

        public Container con;
        public SimpleDoor limo_door;

        public GameObject greenButton;

        public CharController[] PushInLimo;

        public BoxCollider2D box;
        public BoxCollider2D box2;

        public Transform inLimo;

        /// <summary>
        /// Moves the limo from StartLimo to Target. The lerp factor rises by 0.01 per frame, so the
        /// drive lasts about 100 frames, and each wheel turns 4 degrees per frame.
        /// </summary>
        private IEnumerator BringLimo()
        {
            box.enabled = false;
            box2.enabled = false;
            SoundManager.Instance.Play
            (
                SoundManager.SoundType.Effect,
                "limo button pressed - call limo"
            );
            greenButton.SetActive(false);
            Moving = true;
            InFront = true;
            LimoObject.transform.position = StartLimo.position;
            LimoObject.SetActive(true);
            // The door's PickController is filled here on first use, so GoLimo can use it without
            // a check; GoLimo can only run after a BringLimo.
            if (limo_door.pc == null)
            {
                limo_door.pc = limo_door.GetComponent<PickController>();
            }
            limo_door.pc.BoxColliderObj.enabled = false;
            float i = 0;
            while (i < 1)
            {
                i += 0.01f;
                LimoObject.transform.position = Vector3.Lerp(StartLimo.position, Target.position, i);
                wheel1.Rotate(0, 0, -4);
                wheel2.Rotate(0, 0, -4);
                yield return null;
            }
            Moving = false;
            greenButton.SetActive(true);
            // Re-enables the clickable collider that PickControllerMouseDown switched off before
            // starting the drive.
            pc.BoxColliderObj.enabled = true;
            limo_door.pc.BoxColliderObj.enabled = true;
            box.enabled = true;
            box2.enabled = true;
        }

        private IEnumerator GoLimo()
        {
            box.enabled = false;
            box2.enabled = false;
            SoundManager.Instance.Play
            (
                SoundManager.SoundType.Effect,
                "limo button pressed - send limo away"
            );
            limo_door.pc.BoxColliderObj.enabled = false;
            // An open door is closed before the limo drives off.
            if(limo_door.open) {
                limo_door.CloseAfter(0);
            }
            greenButton.SetActive(false);
            Moving = true;
            InFront = false;
            float i = 0;
            while (i < 1)
            {
                i += 0.01f;
                LimoObject.transform.position = Vector3.Lerp(Target.position, StopLimo.position, i);
                wheel1.Rotate(0, 0, -4);
                wheel2.Rotate(0, 0, -4);
                yield return null;
            }
            // The limo is hidden only after it reaches StopLimo, so the next BringLimo places it
            // back at StartLimo.
            LimoObject.SetActive(false);
            greenButton.SetActive(true);
            Moving = false;
            pc.BoxColliderObj.enabled = true;
            limo_door.pc.BoxColliderObj.enabled = true;
            box.enabled = true;
            box2.enabled = true;
        }

        private void PickControllerMouseDown()
        {
            if (Moving) return;
            // Switched off here and back on at the end of either coroutine, so clicks on the limo
            // are blocked for the whole drive.
            pc.BoxColliderObj.enabled = false;
            if (InFront)
            {
                StartCoroutine(GoLimo());
            }
            else
            {
                StartCoroutine(BringLimo());
            }
        }

        /// <summary>
        /// Seats a received character and hides its hat's container. It then hides every child of
        /// con and shows only the last one.
        /// </summary>
        private void ContainerOnReceivedObject(PickController obj)
        {
            CharController cont = obj.GetComponent<CharController>();
            if (cont != null)
            {
                cont.ChangeStance(CharController.StanceTypes.SITTING);
                cont.Hat.container.gameObject.SetActive(false);
                for (int i = 0; i < con.transform.childCount; i++)
                {
                    con.transform.GetChild(i).gameObject.SetActive(false);
                }
                con.transform.GetChild(con.transform.childCount - 1).gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the second-to-last child of con again, undoing part of the hiding done on receive,
        /// then restores the character's hat container. With only one child, nothing is reshown.
        /// </summary>
        private void ContainerOnRemovedObject(PickController obj)
        {
            if (con.transform.childCount > 1)
            {
                con.transform.GetChild(con.transform.childCount - 2).gameObject.SetActive(true);
            }
            CharController cont = obj.GetComponent<CharController>();
            if (cont != null)
                cont.Hat.container.gameObject.SetActive(true);
        }

        /// <summary>
        /// LimoObject stays active while loading so the container can take the characters. Each
        /// character is unlocked, activated and received in turn, and the loop waits until con
        /// stops animating before moving to the next.
        /// </summary>
        private IEnumerator init()
        {
            LimoObject.SetActive(true);
            foreach (CharController ch in PushInLimo)
            {
                MenuLockItem itm = ch.GetComponent<MenuLockItem>();
                if (itm.IsLocked) itm.SetLockState(false);
                PickController char_pc = ch.GetComponent<PickController>();
                ch.gameObject.SetActive(true);
                con.Receive(char_pc);
                while (con.isAnimating)
                {
                    yield return null;
                }
                // Once seated, the character is taken out of the characters menu layout.
                MenuCanvas.Instance.RemoveFromLayout(ch.gameObject, MenuLayout.LayoutType.CharactersLayout);
            }
            LimoObject.SetActive(false);
        }

        // Use this for initialization
        private void Start()
        {
            // pc must be filled before its mouse event can be subscribed to.
            Help.FillComponent(gameObject, ref pc);
            pc.OnMouseDown += PickControllerMouseDown;

            con.OnReceivedObject += ContainerOnReceivedObject;
            con.OnRemovedObject += ContainerOnRemovedObject;

            StartCoroutine(init());
        }
    }
}
