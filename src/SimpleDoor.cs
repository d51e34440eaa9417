/*
 * Runs a door as a sequence of frames: Open activates each object in obj in order, one every speed
 * seconds, and hides the previous one, while Close walks the array backwards after an optional
 * delay. A click on the PickController toggles between the two and disables the BoxCollider2D,
 * which the sequence re-enables when it ends. When open_size is set, the collider takes the open
 * shape and later returns to the shape saved in Start. With DisableBox set, closing freezes the
 * CharController components under it and stacks their enabled colliders so that opening can
 * restore them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera
{
    public class SimpleDoor : MonoBehaviour
    {
        [HideInInspector]
        public PickController pc;
        [HideInInspector]
        public bool open = false;

        public GameObject[] obj;
        private BoxCollider2D box;

        private Vector2 save_offset;
        private Vector2 save_size;

        public Vector2 open_offset;
        public Vector2 open_size;

        public UnityEngine.Events.UnityEvent onOpen;
        public UnityEngine.Events.UnityEvent onClose;

        public GameObject DisableBox;

        public float speed = 1;

        /// <summary>
        /// Set when a sequence starts rather than when it ends, so it reflects the direction of the
        /// latest Open or Close.
        /// </summary>
        private bool is_open = false;

        private CharController[] characters;

        public void open_door()
        {
            // Ignored when the door is already opening or open, so the frames never restart from
            // the first one.
            if (is_open == false)
                StartCoroutine(Open());
        }

        private IEnumerator Open()
        {
            is_open = true;
            for (int i = 0; i < obj.Length; ++i)
            {
                yield return new WaitForSeconds(speed);
                if (i != 0)
                {
                    obj[i - 1].SetActive(false);
                }
                obj[i].SetActive(true);
            }

            // A zero width or height in open_size makes the collider keep its closed shape in both
            // directions.
            if (open_size.x != 0 && open_size.y != 0)
            {
                box.offset = open_offset;
                box.size = open_size;
            }

            if (onOpen != null)
                onOpen.Invoke();

            box.enabled = true;

            if (DisableBox != null)
            {
                foreach (CharController character in characters)
                {
                    character.RestoreStack();
                }
                // Cleared after restoring, so the next Close gathers the characters under
                // DisableBox afresh.
                characters = null;
            }
        }

        public void CloseAfter(float time)
        {
            StartCoroutine(Close(time));
        }

        private IEnumerator Close(float time = 0)
        {
            if (DisableBox != null)
            {
                characters = DisableBox.GetComponentsInChildren<CharController>();

                foreach (CharController character in characters)
                {
                    character.enabled = false;
                    character.GetComponent<PickController>().SetSortingOrderTo(DisableBox.GetComponent<OverriderSortOrder>().sortOrder, "S_PICK");
                    BoxCollider2D[] cols = character.GetComponentsInChildren<BoxCollider2D>();
                    foreach (BoxCollider2D bxcol in cols)
                    {
                        if (bxcol.enabled == true)
                        {
                            bxcol.enabled = false;
                            character.disableStack.Add(bxcol);
                        }
                    }
                }
            }

            is_open = false;
            // With the default time of 0, as Click uses, the first frame appears after just one
            // speed delay.
            yield return new WaitForSeconds(time);
            for (int i = obj.Length - 1; i > -1; --i)
            {
                yield return new WaitForSeconds(speed);
                // The last frame is shown first without hiding anything; each later step hides the
                // frame shown before it.
                if (i != obj.Length - 1)
                {
                    obj[i + 1].SetActive(false);
                }
                obj[i].SetActive(true);
            }

            if (open_size.x != 0 && open_size.y != 0)
            {
                box.offset = save_offset;
                box.size = save_size;
            }

            if (onClose != null)
                onClose.Invoke();

            box.enabled = true;
        }

        /// <summary>
        /// Example: a closed door (is_open false, open false) flips open to true and opens, and a
        /// second click flips it back and closes. The two checks force open to be the opposite of
        /// is_open when they are out of step. For instance, after open_door, open is still false,
        /// so the flip gives true, the first check turns it back to false, and the door closes.
        /// </summary>
        private void Click()
        {
            open = !open;

            if (is_open == true && open == true)
            {
                open = false;
            }

            if (is_open == false && open == false)
            {
                open = true;
            }

            if (open == true)
                StartCoroutine(Open());
            else
                StartCoroutine(Close());

            // Switched off right after the coroutine starts; the end of Open or Close switches it
            // back on, so the collider stays off while the frames play.
            box.enabled = false;
        }

        /// <summary>
        /// Repeats the locking from Close for characters that are already inside DisableBox when
        /// the scene starts.
        /// </summary>
        private void Wait_Disable()
        {
            foreach (CharController character in characters)
            {
                character.enabled = false;
                character.GetComponent<PickController>().SetSortingOrderTo(DisableBox.GetComponent<OverriderSortOrder>().sortOrder, "S_PICK");
                BoxCollider2D[] cols = character.GetComponentsInChildren<BoxCollider2D>();
                foreach (BoxCollider2D bxcol in cols)
                {
                    if (bxcol.enabled == true)
                    {
                        bxcol.enabled = false;
                        character.disableStack.Add(bxcol);
                    }
                }
            }
        }

        private void Awake()
        {
            if (DisableBox != null)
            {
                characters = DisableBox.GetComponentsInChildren<CharController>();
                // Called by method name after one second, so renaming Wait_Disable would stop this
                // call without any compile error.
                Invoke("Wait_Disable", 1f);
            }
        }

        private void Start()
        {
            Help.FillComponent(gameObject, ref pc);

            pc.OnMouseUp += Click;

            Help.FillComponent(gameObject, ref box);

            // Captured here as the closed shape that Close restores after an open_size change.
            save_size = box.size;
            save_offset = box.offset;
        }
    }
}
