/*
 * Runs a two-stop elevator whose car position is only the is100 flag, true at the upper stop. Up,
 * Down, TryUpOpen and TryDownOpen start to_100 or to_1, which animate the floor indicator, then
 * open the door at the arrival stop and close the other. OpenDoor toggles a door: once a door has
 * been open and idle for four seconds, the delayed Close shuts both doors, and closing a door
 * through OpenDoor sends the car to the other stop. The static Waiting flag and
 * InputManager.Instance.Disable block new requests during travel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera {

    public class Elevator : MonoBehaviour {

        /// <summary>
        /// State for one landing's door. The leaves open by moving outward by dist, and moving
        /// blocks a second animation on the same door. box is switched on late in opening and off
        /// late in closing, and ren draws at sortingOrder 0 when open and 1 when closed.
        /// </summary>
        [System.Serializable]
        public class Door {
            public Transform right;
            public Transform left;
            public bool isOpen;
            public float dist;
            public bool moving;
            public BoxCollider2D box;
            public SpriteRenderer ren;
        }

        /// <summary>
        /// Static, so every Elevator shares it. TryUpOpen and TryDownOpen return at once while it
        /// is true, and to_100 and to_1 hold it from their start until the door coroutines have
        /// been launched.
        /// </summary>
        public static bool Waiting = false;

        public Transform arrow;

        public Transform arrow2;

        /// <summary>
        /// Floor indicator frames, shown one at a time during travel. Points2 uses the same index,
        /// so it needs at least as many entries as Points.
        /// </summary>
        public GameObject[] Points;

        public GameObject[] Points2;

        /// <summary>
        /// Arrow angle about z, in degrees, at the lower stop; aStop is the angle at the upper
        /// stop, and both arrows are lerped between the two while the car travels.
        /// </summary>
        public float aStart;

        public float aStop;

        public ButtonGoToScene goDown;

        public ButtonGoToScene goUp;

        public EdgeCollider2D Collider;

        public Transform DownPos;

        public Transform UpPos;

        public SpriteRenderer buttonUp;
        public SpriteRenderer buttonDown;

        public BoxCollider2D up;

        public BoxCollider2D down;

        private List<CharController> elevatorCharacters;

        public Door downDoor;
        public Door upDoor;

        /// <summary>
        /// True when the car is at the upper stop (UpPos) and false at the lower stop (DownPos). It
        /// is flipped when travel starts, before the indicator animation runs.
        /// </summary>
        private bool is100 = false;

        public BoxCollider2D secondaryDown;
        public BoxCollider2D secondaryUp;

        /// <summary>
        /// Set in Awake, so with several elevators it holds the one that woke last.
        /// </summary>
        public static Elevator instance = null;

        private void Awake () {
            instance = this;
        }

        /// <summary>
        /// Toggles a door that is not moving. Opening slides the leaves apart and schedules Close
        /// after four seconds. Closing slides them back and then starts travel to the other stop.
        /// The Collider is switched back on at the end of every path, even when the door was moving
        /// and nothing else happened.
        /// </summary>
        IEnumerator OpenDoor (Door door) {
            if (!door.moving && !door.isOpen) {
                if (door == downDoor) {
                    secondaryDown.enabled = false;
                    ShowCharacters ();
                }
                if (door == upDoor) {
                    secondaryUp.enabled = false;
                    ShowCharacters ();
                    print ("open door up");
                }
                if (ScreenManager.Instance.SelectedScene == Scene.Type.Party || ScreenManager.Instance.SelectedScene == Scene.Type.Fridge) {
                    SoundManager.Instance.Play (SoundManager.SoundType.Effect, "elevator open");
                }
                // Drops any pending Close, so a door reopened within the four seconds gets a fresh
                // full wait.
                CancelInvoke ("Close");
                door.moving = true;
                door.isOpen = true;
                var rtarget = door.right.position + Vector3.right * door.dist;
                var ltarget = door.left.position + Vector3.left * door.dist;
                float i = 0;
                // i grows by 0.02 per frame, about 50 frames in all. Each frame lerps from the
                // current position by a growing fraction, which eases out, and i reaching 1 puts
                // each leaf exactly on its target.
                while (i < 1) {
                    i += 0.02f;
                    if (i > 0.7f) {
                        // Once i passes 0.7, after about 35 frames, the landing's box turns on
                        // before the leaves finish moving.
                        door.box.enabled = true;
                    }
                    door.right.position = Vector3.Lerp (door.right.position, rtarget, i);
                    door.left.position = Vector3.Lerp (door.left.position, ltarget, i);
                    yield return null;
                }
                door.moving = false;
                door.ren.sortingOrder = 0;
                Invoke ("Close", 4f);
            } else if (door.isOpen && !door.moving) {
                if (door == downDoor) {
                    secondaryDown.enabled = true;
                    ShowCharacters ();
                }
                if (door == upDoor) {
                    secondaryUp.enabled = true;
                    ShowCharacters ();
                }
                door.ren.sortingOrder = 1;
                if (ScreenManager.Instance.SelectedScene == Scene.Type.Party || ScreenManager.Instance.SelectedScene == Scene.Type.Fridge) {
                    SoundManager.Instance.Play (SoundManager.SoundType.Effect, "elevator door close");
                }
                // Closing the lower door sends the car up through to_100; closing the upper door,
                // below, sends it down through to_1.
                if (door == downDoor) {
                    door.moving = true;
                    door.isOpen = false;
                    var rtarget = door.right.position - Vector3.right * door.dist;
                    var ltarget = door.left.position - Vector3.left * door.dist;
                    float i = 0;
                    goUp.HandleMouseUp (); // tell button to animate to down if dont do here
                    while (i < 1) {
                        i += 0.02f;
                        if (i > 0.7f) {
                            door.box.enabled = false;
                        }
                        door.right.position = Vector3.Lerp (door.right.position, rtarget, i);
                        door.left.position = Vector3.Lerp (door.left.position, ltarget, i);
                        yield return null;
                    }
                    door.moving = false;
                    StartCoroutine (to_100 (true));
                } else {
                    door.moving = true;
                    door.isOpen = false;
                    var rtarget = door.right.position - Vector3.right * door.dist;
                    var ltarget = door.left.position - Vector3.left * door.dist;
                    float i = 0;
                    goDown.HandleMouseUp (); // tell button to animate to down in case we dont do it here
                    while (i < 1) {
                        i += 0.02f;
                        if (i > 0.7f) {
                            door.box.enabled = false;
                        }
                        door.right.position = Vector3.Lerp (door.right.position, rtarget, i);
                        door.left.position = Vector3.Lerp (door.left.position, ltarget, i);
                        yield return null;
                    }
                    door.moving = false;
                    StartCoroutine (to_1 (true));
                }
            }
            Collider.enabled = true;
        }

        /// <summary>
        /// Closes a door only if it is open and idle, using the same slide as OpenDoor's closing
        /// branch but without starting travel afterwards.
        /// </summary>
        IEnumerator CloseDoor (Door door) {
            Collider.enabled = false;
            if (!door.moving && door.isOpen) {
                if (door == downDoor) {
                    secondaryDown.enabled = true;
                }
                if (door == upDoor) {
                    secondaryUp.enabled = true;
                }
                door.ren.sortingOrder = 1;
                door.moving = true;
                door.isOpen = false;
                var rtarget = door.right.position - Vector3.right * door.dist;
                var ltarget = door.left.position - Vector3.left * door.dist;
                float i = 0;
                while (i < 1) {
                    i += 0.02f;
                    if (i > 0.7f) {
                        door.box.enabled = false;
                    }
                    door.right.position = Vector3.Lerp (door.right.position, rtarget, i);
                    door.left.position = Vector3.Lerp (door.left.position, ltarget, i);
                    yield return null;
                }
                door.moving = false;
                if (door == downDoor) {
                    HideCharacters ();
                }
                if (door == upDoor) {
                    HideCharacters ();
                }
            }
        }

        /// <summary>
        /// Moves the car to the upper stop. If the car is already there, the travel and animation
        /// are skipped and only the door calls run.
        /// </summary>
        IEnumerator to_100 (bool go = false) {
            InputManager.Instance.Disable = true;
            Waiting = true;
            down.enabled = false;
            if (is100 == false) {
                if (ScreenManager.Instance.SelectedScene == Scene.Type.Party || ScreenManager.Instance.SelectedScene == Scene.Type.Fridge) {
                    SoundManager.Instance.Play (SoundManager.SoundType.Effect, "elevator travel");
                }
                buttonDown.enabled = true;
                // The EdgeCollider2D is re-parented to UpPos and zeroed, so it sits at the upper
                // stop for the whole trip.
                Collider.transform.parent = UpPos;
                Collider.transform.localPosition = Vector3.zero;
                is100 = true;
                float i = 0;
                // i grows by 0.01, so the trip takes about 100 frames. Each frame hides all
                // indicator points and shows one: with 5 points, i = 0.5 gives index (int)(4 *
                // 0.5) = 2.
                while (i < 1) {
                    i += 0.01f;
                    foreach (GameObject whichone in Points) {
                        if (whichone.activeInHierarchy) {
                            whichone.SetActive (false);
                        }
                    }
                    foreach (GameObject whichone in Points2) {
                        if (whichone.activeInHierarchy) {
                            whichone.SetActive (false);
                        }
                    }
                    int index = (int)((Points.Length - 1) * (i));
                    Points[index].SetActive (true);
                    Points2[index].SetActive (true);

                    arrow.rotation = Quaternion.Euler (0, 0, Mathf.Lerp (aStart, aStop, i));
                    arrow2.rotation = Quaternion.Euler (0, 0, Mathf.Lerp (aStart, aStop, i));
                    yield return null;
                }
            }
            // OpenDoor toggles: a closed upper door opens, an open one closes and sends the car
            // down.
            StartCoroutine (OpenDoor (upDoor));
            StartCoroutine (CloseDoor (downDoor));
            // These lines run as soon as the door coroutines start, so Waiting and input are
            // released while the doors are still sliding.
            buttonDown.enabled = false;
            Waiting = false;
            up.enabled = true;
            down.enabled = true;
            InputManager.Instance.Disable = false;
        }

        /// <summary>
        /// Mirror of to_100 for the lower stop, with the indicator and arrows run in reverse.
        /// </summary>
        IEnumerator to_1 (bool go = false) {

            InputManager.Instance.Disable = true;
            Waiting = true;
            up.enabled = false;
            var i = 0f;
            if (is100 == true) {
                if (ScreenManager.Instance.SelectedScene == Scene.Type.Party || ScreenManager.Instance.SelectedScene == Scene.Type.Fridge) {
                    SoundManager.Instance.Play (SoundManager.SoundType.Effect, "elevator travel");
                }
                buttonUp.enabled = true;
                Collider.transform.parent = DownPos;
                Collider.transform.localPosition = Vector3.zero;
                is100 = false;
                while (i < 1) {
                    i += 0.01f;
                    foreach (GameObject whichone in Points) {
                        if (whichone.activeInHierarchy) {
                            whichone.SetActive (false);
                        }
                    }
                    foreach (GameObject whichone in Points2) {
                        if (whichone.activeInHierarchy) {
                            whichone.SetActive (false);
                        }
                    }
                    int index = (int)((Points.Length - 1) * (i));
                    // Reverses the frame order: with 5 points, index 0 shows Points[4] and index 4
                    // shows Points[0].
                    Points[Points.Length - 1 - index].SetActive (true);
                    Points2[Points.Length - 1 - index].SetActive (true);
                    arrow.rotation = Quaternion.Euler (0, 0, Mathf.Lerp (aStop, aStart, i));
                    arrow2.rotation = Quaternion.Euler (0, 0, Mathf.Lerp (aStop, aStart, i));
                    yield return null;
                }
            }
            StartCoroutine (OpenDoor (downDoor));
            StartCoroutine (CloseDoor (upDoor));
            buttonUp.enabled = false;
            Waiting = false;
            up.enabled = true;
            down.enabled = true;
            InputManager.Instance.Disable = false;
        }

        /// <summary>
        /// Call for the upper stop. It is ignored while the car is travelling or while the upper
        /// door is open or moving. Otherwise the door opens at once if the car is there, or to_100
        /// first brings the car up and then opens it.
        /// </summary>
        public void TryUpOpen () {
            if (Waiting) {
                return;
            }
            if (!upDoor.isOpen && !upDoor.moving) {
                CancelInvoke ("GoDown");
                if (is100) {
                    secondaryUp.enabled = false;
                    StartCoroutine (OpenDoor (upDoor));
                }else {
                    StartCoroutine(to_100());
                }
                
            }
        }

        /// <summary>
        /// Same checks as TryUpOpen; if the car is up, to_1 brings it down and then opens the lower
        /// door.
        /// </summary>
        public void TryDownOpen () {
            if (Waiting) {
                return;
            }
            if (!downDoor.isOpen && !downDoor.moving) {
                CancelInvoke ("GoDown");
                if (!is100) {
                    StartCoroutine (OpenDoor (downDoor));
                } else {
                    StartCoroutine(to_1());
                }
            }
        }

        void GoDown () {
            if (!downDoor.moving && !upDoor.moving) {
                up.enabled = false;
                down.enabled = false;
                StartCoroutine (to_1 ());
            }
        }

        /// <summary>
        /// Target of the four-second Invoke in OpenDoor. CloseDoor skips any door that is closed or
        /// moving, so only an open, idle door slides shut.
        /// </summary>
        void Close () {
            StartCoroutine (CloseDoor (upDoor));
            StartCoroutine (CloseDoor (downDoor));
        }

        /// <summary>
        /// Both call boxes are switched off here, and to_1 turns them back on after it starts the
        /// door coroutines.
        /// </summary>
        public void Down () {
            if (!downDoor.moving && !upDoor.moving) {
                up.enabled = false;
                down.enabled = false;
                StartCoroutine (to_1 ());
            }
        }

        public void Up () {
            if (!downDoor.moving && !upDoor.moving) {
                up.enabled = false;
                down.enabled = false;
                StartCoroutine (to_100 ());
                SoundManager.Instance.Play (SoundManager.SoundType.Effect, "generic clicks 3");
            }
        }

        public void ShowCharacters () {
        }

        public void HideCharacters () {
        }
    }
}
