/*
 * Runs a carousel of clothing circles, each holding a big, medium and small garment plus an
 * optional hat. Only the current circle's items hang on the four anchor transforms; the rest are
 * parked at (0, -100), kinematic and detached. A switch closes the two curtains frame by frame,
 * calls SaveCurrent to pull anchored items back into the current circle, steps Current with
 * wrap-around, calls LoadCurrent to hang the new circle, then reopens the curtains. Locked
 * garments lose their collider and show an unlock button that raises WantToUnlock with the item's
 * MenuLockItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Zalmera
{
    public class ClothesShow : MonoBehaviour
    {
        /// <summary>
        /// Anchor transforms; SaveCurrent only ever reads the first child of each, so each is meant
        /// to hold one item at a time.
        /// </summary>
        public Transform big;
        public Transform medium;
        public Transform small;
        public Transform hat;

        /// <summary>
        /// Container components taken from the anchors in Start; LoadCurrent hands items to them
        /// with Receive and SaveCurrent takes them back with Remove.
        /// </summary>
        Container bigCon, mediumCon, smallCon, hatCon;

        /// <summary>
        /// LoadCurrent shows each button at scale 1 when its slot on the current circle holds a
        /// locked item, and hides it at scale 0 otherwise.
        /// </summary>
        public GameObject Big_Button, Medium_Button, Small_Button;
        public StarsBar Big_Bar, Medium_Bar, Small_Bar;

        /// <summary>
        /// One carousel circle. spawn replaces the prefab references in big, medium, small and
        /// HatPlace with live instances and fills the _itm fields from them; afterwards SaveCurrent
        /// and Add rewrite the garment fields as items come and go.
        /// </summary>
        [System.Serializable]
        public class DummyCircle
        {
            [HideInInspector]
            public MenuLockItem big_itm;
            [HideInInspector]
            public MenuLockItem medium_itm;
            [HideInInspector]
            public MenuLockItem small_itm;
            public GameObject big;
            public GameObject medium;
            public GameObject small;
            public GameObject HatPlace;
        }

        public List<DummyCircle> Clothes;

        /// <summary>
        /// Index into Clothes of the circle on show; RealNext and RealPrevious keep it within 0 to
        /// Clothes.Count - 1.
        /// </summary>
        public int Current = 0;

        /// <summary>
        /// Raised by the three unlock buttons; ClothesUnlock attaches its handler in its Start.
        /// With no handler, the buttons do nothing.
        /// </summary>
        public Action<MenuLockItem> WantToUnlock;

        private bool IsGood = true;

        /// <summary>
        /// Passes the lock item stored for the current circle's big slot; UnlockMed and UnlockSmall
        /// do the same for their slots.
        /// </summary>
        public void UnlockBig()
        {
            if (WantToUnlock != null)
                WantToUnlock(Clothes[Current].big_itm);
        }

      
        public void UnlockMed()
        {
            if (WantToUnlock != null)
                WantToUnlock(Clothes[Current].medium_itm);
        }

        public void UnlockSmall()
        {
            if (WantToUnlock != null)
                WantToUnlock(Clothes[Current].small_itm);
        }

        /// <summary>
        /// Parks every anchored item back into the current circle: taken out of its Container,
        /// moved to (0, -100), made kinematic so it stays there, then detached. An empty garment
        /// anchor sets that slot to null, so a garment dragged off is no longer owned by the
        /// circle; an empty hat anchor leaves HatPlace as it is.
        /// </summary>
        void SaveCurrent()
        {
            if (hat.transform.childCount != 0)
            {
                Clothes[Current].HatPlace = hat.transform.GetChild(0).gameObject;
                hatCon.Remove(Clothes[Current].HatPlace.GetComponent<PickController>());
                hat.transform.GetChild(0).position = new Vector3(0f, -100f);
                hat.transform.GetChild(0).GetComponent<Rigidbody2D>().isKinematic = true;
                
                hat.transform.GetChild(0).parent = null;
            }

            if (big.transform.childCount != 0)
            {
                Clothes[Current].big = big.transform.GetChild(0).gameObject;
                bigCon.Remove(Clothes[Current].big.GetComponent<PickController>());
                big.transform.GetChild(0).position = new Vector3(0f, -100f);
                big.transform.GetChild(0).GetComponent<Rigidbody2D>().isKinematic = true;
                
                big.transform.GetChild(0).parent = null;
            }
            else
                Clothes[Current].big = null;
            if (medium.transform.childCount != 0)
            {
                Clothes[Current].medium = medium.transform.GetChild(0).gameObject;
                mediumCon.Remove(Clothes[Current].medium.GetComponent<PickController>());
                medium.transform.GetChild(0).position = new Vector3(0f, -100f);
                medium.transform.GetChild(0).GetComponent<Rigidbody2D>().isKinematic = true;
                
                medium.transform.GetChild(0).parent = null;
            }
            else
                Clothes[Current].medium = null;
            if (small.transform.childCount != 0)
            {
                Clothes[Current].small = small.transform.GetChild(0).gameObject;
                smallCon.Remove(Clothes[Current].small.GetComponent<PickController>());
                small.transform.GetChild(0).position = new Vector3(0f, -100f);
                small.transform.GetChild(0).GetComponent<Rigidbody2D>().isKinematic = true;
                
                small.transform.GetChild(0).parent = null;
            }
            else
                Clothes[Current].small = null;
        }

        /// <summary>
        /// Turns the collider off only at the end of the frame, the same point at which Wait_End
        /// turns colliders on for garments reported as received.
        /// </summary>
        IEnumerator DisableCol(BoxCollider2D box)
        {
            yield return new WaitForEndOfFrame();
            box.enabled = false;
            print(box.name);
        }

        /// <summary>
        /// Hangs the current circle's stored items: each garment is parented to its anchor at local
        /// zero, given its hanging setup, handed to the anchor's Container and set to sorting order
        /// 1 on Default. The hat is only handed to the hat Container. Each unlock button is then
        /// set from its slot's lock state.
        /// </summary>
        void LoadCurrent()
        {
            if (Clothes[Current].HatPlace != null)
            {
                PickController pick = Clothes[Current].HatPlace.GetComponent<PickController>();
                hatCon.Receive(Clothes[Current].HatPlace.GetComponent<PickController>());
                
                pick.SetSortingOrderTo(1, "Default");
            }
            if (Clothes[Current].big != null)
            {
                Clothes[Current].big.transform.parent = big;
                Clothes[Current].big.transform.localPosition = Vector3.zero;
                ClothSetup setup = Clothes[Current].big.GetComponent<ClothSetup>();
                setup.HangedSetup(1);
                PickController pick = Clothes[Current].big.GetComponent<PickController>();
                bigCon.Receive(Clothes[Current].big.GetComponent<PickController>());
                
                pick.SetSortingOrderTo(1, "Default");

                // A locked item gets its collider turned off and the unlock button shown at scale
                // 1; an unlocked item, like an empty slot, hides the button with scale 0.
                if (Clothes[Current].big_itm.IsLocked)
                {
                    StartCoroutine(DisableCol(setup.pc.BoxColliderObj));
                    Big_Button.transform.localScale = Vector3.one;
                }
                else
                {
                    Big_Button.transform.localScale = Vector3.zero;
                }
            }
            else
            {
                Big_Button.transform.localScale = Vector3.zero;
            }
            // A null slot hides the button, since there is nothing to unlock.
            if (Clothes[Current].medium != null)
            {
                Clothes[Current].medium.transform.parent = medium;
                Clothes[Current].medium.transform.localPosition = Vector3.zero;

                ClothSetup setup = Clothes[Current].medium.GetComponent<ClothSetup>();
                setup.HangedSetup(1);
                PickController pick = Clothes[Current].medium.GetComponent<PickController>();
                mediumCon.Receive(Clothes[Current].medium.GetComponent<PickController>());
                pick.SetSortingOrderTo(1, "Default");
                

                
                if (Clothes[Current].medium_itm.IsLocked)
                {
                   
                    StartCoroutine(DisableCol(setup.pc.BoxColliderObj));
                    Medium_Button.transform.localScale = Vector3.one;
                }
                else
                {
                  
                    Medium_Button.transform.localScale = Vector3.zero;
                }
            }
            else
            {
                Medium_Button.transform.localScale = Vector3.zero;
            }
            if (Clothes[Current].small != null)
            {
                Clothes[Current].small.transform.parent = small;
                Clothes[Current].small.transform.localPosition = Vector3.zero;
                ClothSetup setup = Clothes[Current].small.GetComponent<ClothSetup>();
                setup.HangedSetup(1);
                PickController pick = Clothes[Current].small.GetComponent<PickController>();
                smallCon.Receive(pick);
                
                pick.SetSortingOrderTo(1, "Default");
                if (Clothes[Current].small_itm.IsLocked)
                {
                   
                    StartCoroutine(DisableCol(setup.pc.BoxColliderObj));
                    Small_Button.transform.localScale = Vector3.one;
                }
                else 
                {
                    Small_Button.transform.localScale = Vector3.zero;
                }

            }
            else
            {
                Small_Button.transform.localScale = Vector3.zero;
            }
        }

        /// <summary>
        /// A row of frames of which Swap leaves exactly one active: all are switched off, then
        /// index i is switched on, so i must lie within Objects.Length.
        /// </summary>
        [Serializable]
        public struct Curtain
        {
            public GameObject[] Objects;

            public void Swap(int i)
            {
                foreach (GameObject item in Objects)
                {
                    item.SetActive(false);
                }

                Objects[i].SetActive(true);
            }
        }

        /// <summary>
        /// Both curtains are stepped with indexes taken from right.Objects.Length, so left needs at
        /// least as many frames.
        /// </summary>
        public Curtain right, left;

        /// <summary>
        /// Closes the curtains over frames 0 to n-1 at 0.15 s each, swaps circles while they are
        /// shut, then reopens them in reverse. With 4 frames that is 8 steps, about 1.2 s. Current
        /// goes from Clothes.Count - 1 back to 0.
        /// </summary>
        IEnumerator RealNext()
        {
            for (int i = 0; i < right.Objects.Length; i++)
            {
                yield return new WaitForSeconds(0.15f);
                right.Swap(i);
                left.Swap(i);
            }
            SaveCurrent();
            Current++;
            if (Current == Clothes.Count)
            {
                Current = 0;
            }
            LoadCurrent();
            for (int i = 0; i < right.Objects.Length; i++)
            {
                yield return new WaitForSeconds(0.15f);
                // n - i - 1 walks the frames backwards: for n = 3, i = 0, 1, 2 gives 2, 1, 0,
                // ending on frame 0.
                right.Swap(right.Objects.Length - i - 1);
                left.Swap(right.Objects.Length - i - 1);
            }
        }

        /// <summary>
        /// Same animation as RealNext, but steps Current back, going from 0 to Clothes.Count - 1.
        /// </summary>
        IEnumerator RealPrevious()
        {
            for (int i = 0; i < right.Objects.Length; i++)
            {
                yield return new WaitForSeconds(0.15f);
                right.Swap(i);
                left.Swap(i);
            }
            SaveCurrent();
            Current--;
            if (Current == -1)
            {
                Current = Clothes.Count - 1;
            }
            LoadCurrent();
            for (int i = 0; i < right.Objects.Length; i++)
            {
                yield return new WaitForSeconds(0.15f);
                right.Swap(right.Objects.Length - i - 1);
                left.Swap(right.Objects.Length - i - 1);
            }
        }

        /// <summary>
        /// Plays the switch sound and starts the animation; the circles themselves change only once
        /// RealNext has closed the curtains.
        /// </summary>
        public void Next()
        {

            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "clothes_carousel_-_switch_to_next_dress_or_suite");
            StartCoroutine(RealNext());
        }

        /// <summary>
        /// Turns the received garment's collider back on after the frame has finished.
        /// </summary>
        IEnumerator Wait_End(PickController pc)
        {
            yield return new WaitForEndOfFrame();
            pc.BoxColliderObj.enabled = true;
        }

        /// <summary>
        /// Handler on the three garment Containers' OnReceivedObject: re-enables the collider after
        /// the frame and gives the garment the same sorting order 1 on Default that LoadCurrent
        /// uses.
        /// </summary>
        void Add(PickController pc)
        {
            StartCoroutine(Wait_End(pc));
            pc.SetSortingOrderTo(1, "Default");
        }

        /// <summary>
        /// Same sound as Next, then the backward animation.
        /// </summary>
        public void Previous()
        {
            
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "clothes_carousel_-_switch_to_next_dress_or_suite");
            StartCoroutine(RealPrevious());
        }

        /// <summary>
        /// id selects the size: 0 big, 1 medium, 2 small. Puts obj, with its lock item, into the
        /// first circle with that slot empty and jumps there. If no circle has room, or id is any
        /// other value, obj is not stored and the current circle is reloaded.
        /// </summary>
        public void Add(byte id, GameObject obj)
        {
            obj.SetActive(true);
            // Parking the anchors first makes the scan below see slots emptied by dragging since
            // the last switch. Example: id 1, circles 0 and 1 hold a medium and circle 2 does not,
            // so obj goes to circle 2, Current becomes 2 and LoadCurrent hangs circle 2.
            SaveCurrent();
            for (int i = 0; i < Clothes.Count; i++)
            {
                DummyCircle current = Clothes[i];
                if (id == 0 && current.big == null)
                {
                    current.big = obj;
                    current.big_itm = obj.GetComponent<MenuLockItem>();
                    Current = i;
                    break;
                }
                else if (id == 1 && current.medium == null)
                {
                    current.medium = obj;
                    current.medium_itm = obj.GetComponent<MenuLockItem>();
                    Current = i;
                    break;
                }
                else if (id == 2 && current.small == null)
                {
                    current.small = obj;
                    current.small_itm = obj.GetComponent<MenuLockItem>();
                    Current = i;
                    break;
                }
            }
            LoadCurrent();
        }

        /// <summary>
        /// Subscribed to MenuCanvas.OnAddToMenu in Start; reacts only when the object added is this
        /// carousel's own GameObject.
        /// </summary>
        void OnEnterMenu(GameObject ob)
        {

            if (ob == this.gameObject)
            {
                IsGood = true;
            }
        }


        /// <summary>
        /// Replaces each circle's prefab references with instances parked at (0, -100), kinematic,
        /// with lock items read from the instances; locked garments lose their collider at once.
        /// Every circle needs big, medium and small set, while HatPlace may be null. One frame
        /// passes per circle, then the current circle is hung.
        /// </summary>
        IEnumerator spawn()
        {
            // The first yield holds the loop until the next frame, after Start has filled the
            // Containers that LoadCurrent uses.
            yield return null;
            foreach (var circle in Clothes)
            {
                circle.big = Instantiate(circle.big, new Vector3(0f, -100f), Quaternion.identity);
                circle.big_itm = circle.big.GetComponent<MenuLockItem>();
                PickController pc = circle.big.GetComponent<PickController>();
                pc.SetSortingOrderTo(1, "S_PICK");
                pc.RigidbodyObj.isKinematic = true;

                circle.medium = Instantiate(circle.medium, new Vector3(0f, -100f), Quaternion.identity);
                circle.medium_itm = circle.medium.GetComponent<MenuLockItem>();
                pc = circle.medium.GetComponent<PickController>();
                pc.SetSortingOrderTo(1, "S_PICK");
                pc.RigidbodyObj.isKinematic = true;

                circle.small = Instantiate(circle.small, new Vector3(0f, -100f), Quaternion.identity);
                circle.small_itm = circle.small.GetComponent<MenuLockItem>();
                pc = circle.small.GetComponent<PickController>();
                pc.SetSortingOrderTo(1, "S_PICK");
                pc.RigidbodyObj.isKinematic = true;

                if (circle.HatPlace != null)
                {
                    circle.HatPlace = Instantiate(circle.HatPlace, new Vector3(0f, -100f), Quaternion.identity);
                }
                
                // Parked locked garments are made unpickable now; LoadCurrent repeats this through
                // DisableCol when they are hung.
                if (circle.big_itm.IsLocked)
                {
                    ClothSetup setup = circle.big.GetComponent<ClothSetup>();
                    setup.pc.BoxColliderObj.enabled = false;
                }

                if (circle.medium_itm.IsLocked)
                {
                    ClothSetup setup = circle.medium.GetComponent<ClothSetup>();
                    setup.pc.BoxColliderObj.enabled = false;
                }

                if (circle.small_itm.IsLocked)
                {
                    ClothSetup setup = circle.small.GetComponent<ClothSetup>();
                    setup.pc.BoxColliderObj.enabled = false;
                }
                yield return null;
            }
            LoadCurrent();
        }

        /// <summary>
        /// spawn is started before the Containers are filled, which works only because its first
        /// yield defers it. The hat Container gets no OnReceivedObject handler, so hats skip the
        /// collider and sorting step in Add.
        /// </summary>
        void Start()
        {
            MenuCanvas.Instance.OnAddToMenu += OnEnterMenu;
            StartCoroutine(spawn());
            Help.FillComponent(big.gameObject, ref bigCon, Help.Fill.Default);
            Help.FillComponent(medium.gameObject, ref mediumCon, Help.Fill.Default);
            Help.FillComponent(small.gameObject, ref smallCon, Help.Fill.Default);
            Help.FillComponent(hat.gameObject, ref hatCon, Help.Fill.Default);
            bigCon.OnReceivedObject += Add;
            mediumCon.OnReceivedObject += Add;
            smallCon.OnReceivedObject += Add;
        }
    }
}
