/*
 * Stacks up to three cake slices on a stand and keeps heart, bear and marry toppers on the top
 * slice. The child Container reports each object it receives or loses. Add tells toppers from
 * slices, fills the bottom, middle and top slots in that order and turns off the collider of each
 * slice that gets covered. Remove takes off one level and moves the toppers down onto the new top
 * slice. Complete is set when the third slice lands and is cleared by any removal, a topper's
 * included.
 */
using Zalmera;
using UnityEngine;

namespace Zalmera
{
    public class CakeSetup : MonoBehaviour
    {
        public bool Complete;
        /// <summary>
        /// Number of slices currently stacked, 0 to 3. Remove decrements it, while Add recomputes
        /// it from which slots are filled.
        /// </summary>
        public byte current;
        public GameObject top;
        public GameObject mid;
        public GameObject bot;
        public SpriteRenderer top_ren;
        public SpriteRenderer middle_ren;
        public SpriteRenderer bottom_ren;
        public BoxCollider2D me;
        [HideInInspector]
        public Container con;
        public BoxCollider2D box;

        /// <summary>
        /// Slice the toppers sit on. It is null while the stand is empty, and then Add discards any
        /// topper dropped on it.
        /// </summary>
        public CakeSlice lastslice;
        public PickController bot_pc;
        public PickController mid_pc;
        public PickController top_pc;
        GameObject heart;
        GameObject bear;
        GameObject marry;
        public BoxCollider2D eat;
        /// <summary>
        /// Waits one frame, then moves any toppers onto lastslice. Each keeps its fixed z offset,
        /// so heart, bear and marry never share a depth.
        /// </summary>
        System.Collections.IEnumerator wait_frame()
        {
            yield return null;
            if (heart != null)
            {
                heart.transform.position = lastslice.TopDecorations.position + new Vector3(0, 0, -0.01f);
            }
            if (bear != null)
            {
                bear.transform.position = lastslice.TopDecorations.position + new Vector3(0, 0, -0.02f);
            }
            if (marry != null)
            {
                marry.transform.position = lastslice.TopDecorations.position + new Vector3(0, 0, -0.03f);
            }
        }
        /// <summary>
        /// Handles every object the container receives. A name containing Heart, Bear or Marry
        /// marks a topper; anything else is taken as a slice and must carry a CakeSlice.
        /// </summary>
        void Add(PickController pc)
        {


            // The new object draws on the S_PICK layer at the bottom slot's sorting order.
            pc.SetSortingOrderTo(bot.GetComponent<SpriteRenderer>().sortingOrder, "S_PICK");
            if (pc.name.Contains("Heart"))
            {
                if (lastslice == null)
                {

                    con.Discard(pc);
                    return;
                }
                heart = pc.gameObject;
                pc.transform.position = lastslice.TopDecorations.position + new Vector3(0, 0, -0.01f);
                return;
            }
            if (pc.name.Contains("Bear"))
            {
                if (lastslice == null)
                {

                    con.Discard(pc);
                    return;
                }
                bear = pc.gameObject;
                pc.transform.position = lastslice.TopDecorations.position + new Vector3(0, 0, -0.02f);
                return;
            }
            if (pc.name.Contains("Marry"))
            {
                if (lastslice == null)
                {

                    con.Discard(pc);
                    return;
                }
                marry = pc.gameObject;
                pc.transform.position = lastslice.TopDecorations.position + new Vector3(0, 0, -0.03f);
                return;
            }

            // The new slice becomes the one toppers sit on, and wait_frame moves existing toppers
            // onto it a frame later.
            lastslice = pc.GetComponent<CakeSlice>();

            StartCoroutine(wait_frame());
            // The slot comes from which slots are filled, not from the old count: an empty stand
            // gives 1, bottom only gives 2, bottom and middle give 3.
            if (bot_pc != null)
            {
                current = 2;
            }
            else
            {
                current = 1;
            }
            if (mid_pc != null)
            {
                current = 3;
            }
            me.enabled = false;

            // Once the third slice is in, the container's own collider is turned off and the stack
            // is marked complete.
            if (current == 3)
            {
                box.enabled = false;
                Complete = true;
            }

            if (current == 1)
            {
                bot_pc = pc;

                pc.transform.position = bot.transform.position;
            }

            if (current == 2)
            {
                mid_pc = pc;
                pc.transform.position = mid.transform.position;
                // Each covered slice loses its collider, so only the topmost slice stays
                // hit-testable.
                bot_pc.GetComponent<BoxCollider2D>().enabled = false;
            }
            if (current == 3)
            {
                top_pc = pc;
                pc.transform.position = top.transform.position;
                mid_pc.GetComponent<BoxCollider2D>().enabled = false;
            }
            pc.GetComponent<CakeSlice>().EnableDecorations();
        }
        /// <summary>
        /// Handles every object taken out. A topper only clears its reference. A slice removal
        /// hands lastslice to the slot below and gives that slot its collider back.
        /// </summary>
        void Remove(PickController pc)
        {
            CakeSlice cakeSlice = pc.GetComponent<CakeSlice>();
            Complete = false;
            if (cakeSlice == null)
            {

                if (pc.name.Contains("Heart"))
                {
                    heart = null;
                }
                if (pc.name.Contains("Bear"))
                {
                    bear = null;
                }
                if (pc.name.Contains("Marry"))
                {
                    marry = null;
                }
                return;
            }
            // Removing the top slice also re-enables the container collider that the third slice
            // turned off.
            if (pc == top_pc)
            {
                top_pc = null;

                lastslice = mid_pc.GetComponent<CakeSlice>();
                mid_pc.GetComponent<BoxCollider2D>().enabled = true;
                box.enabled = true;
            }
            if (pc == mid_pc)
            {
                mid_pc = null;
                lastslice = bot_pc.GetComponent<CakeSlice>();

                bot_pc.GetComponent<BoxCollider2D>().enabled = true;
            }
            if (pc == bot_pc)
            {

                bot_pc = null;


                lastslice = null;
            }

            current--;

            // An empty stand has nothing to hold toppers, so all of them are discarded from the
            // container.
            if (current == 0)
            {
                me.enabled = false;
                //clear all decoration
                if (heart != null)
                {
                    con.Discard(heart.GetComponent<PickController>());
                    heart = null;

                }
                if (bear != null)
                {
                    con.Discard(bear.GetComponent<PickController>());
                    bear = null;
                }
                if (marry != null)
                {
                    con.Discard(marry.GetComponent<PickController>());
                    marry = null;
                }
            }
            else
            {
                // Otherwise the remaining toppers drop to the new top slice with their usual z
                // offsets.
                if (heart != null)
                {
                    heart.transform.position = lastslice.TopDecorations.position + new Vector3(0, 0, -0.01f);
                }
                if (bear != null)
                {
                    bear.transform.position = lastslice.TopDecorations.position + new Vector3(0, 0, -0.02f);
                }
                if (marry != null)
                {
                    marry.transform.position = lastslice.TopDecorations.position + new Vector3(0, 0, -0.03f);
                }
            }
        }
        void Awake()
        {
            Help.FillComponent(gameObject, ref me);
            me.enabled = false;
            con = GetComponentInChildren<Container>();
            box = con.gameObject.GetComponent<BoxCollider2D>();
            con.OnRemovedObject += Remove;
            con.OnReceivedObject += Add;
        }
    }
}
