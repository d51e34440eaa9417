/*
 * Builds a cake one slice at a time on a rig that holds it in a Container. SliceMouseDown takes a
 * slice type and sprite, creates the cake if needed, and previews the sprite on the renderer for
 * the next level. SliceMouseUp hides those previews. The container's received and removed events
 * keep setup pointing at the cake on the rig, switch the top slice's collider and the decorations,
 * and clear setup when the cake leaves. Instance points at the last rig whose Awake ran.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
    public class CakeRig : MonoBehaviour
    {

        public static CakeRig Instance;
        Container container;
        public GameObject prefab;
        byte CurrentLevel;
        CakeSetup setup;

        void Awake()
        {
            Instance = this;

            // A cake already placed under the rig is adopted as setup before Start subscribes to
            // the container.
            if (transform.childCount != 0)
            {
                setup = transform.GetChild(0).GetComponent<CakeSetup>();

                if (setup.bot_pc != null)
                {
                    setup.bot_pc.GetComponent<CakeSlice>().EnableDecorations();
                }

                if (setup.mid_pc != null)
                {
                    setup.mid_pc.GetComponent<CakeSlice>().EnableDecorations();
                }

                if (setup.top_pc != null)
                {
                    setup.top_pc.GetComponent<CakeSlice>().EnableDecorations();
                }
            }

        }

        public void SliceMouseUp()
        {
            if (setup == null) return;

            setup.bottom_ren.enabled = false;
            setup.middle_ren.enabled = false;
            setup.top_ren.enabled = false;

            if (setup.bot_pc == null) // means it never was on the rig
            {
                setup.GetComponent<PickController>().SelfDestroy();
            }

            setup.box.enabled = true;
        }

        /// <summary>
        /// Polls at each frame end until the container stops animating, then moves ob 0.1 units
        /// along negative z.
        /// </summary>
        IEnumerator wait(GameObject ob)
        {
            while (container.isAnimating)
            {
                yield return new WaitForEndOfFrame();
            }
            ob.transform.Translate(0, 0, -0.1f);
        }

        public void SliceMouseDown(CakeSlice.SliceType type, Sprite spr)
        {

            // A missing cake is spawned from prefab at the rig and handed to the container.
            if (setup == null)
            {
                GameObject tmp = Instantiate(prefab, transform.position, Quaternion.identity);
                container.Receive(tmp.GetComponent<PickController>());
                StartCoroutine(wait(tmp));
            }

            // SliceType is compared by enum order. A slice lower than the last one placed, or any
            // slice on a complete cake, hides the me and box components and shows no preview.
            if (setup.lastslice != null)
            {
                if (type < setup.lastslice.type || setup.Complete)
                {
                    setup.me.enabled = false;
                    setup.box.enabled = false;
                    return;
                }
            }

            // hovers over any cake level
            if (InputManager.Instance.TopMost == setup.bot_pc ||
                InputManager.Instance.TopMost == setup.mid_pc ||
                InputManager.Instance.TopMost == setup.top_pc)
            {
                setup.box.enabled = false;
                return;
            }

            // current counts the slices placed, so 0, 1 and 2 pick the bottom, middle and top
            // preview; at 3 no preview shows.
            if (setup.current == 0)
            {
                setup.bottom_ren.enabled = true;
                setup.bottom_ren.sprite = spr;
            }
            if (setup.current == 1)
            {
                setup.middle_ren.enabled = true;
                setup.middle_ren.sprite = spr;
            }
            if (setup.current == 2)
            {
                setup.top_ren.enabled = true;
                setup.top_ren.sprite = spr;
            }

        }

        void AddC(PickController pc)
        {

            setup = pc.GetComponent<CakeSetup>();

            StartCoroutine(wait(pc.gameObject));

            if (setup.current == 0)
            {
                setup.me.enabled = false;
            }

            // Only the highest placed slice gets its box collider on: current 1 means bot_pc, 2
            // means mid_pc, 3 means top_pc.
            if (setup.current == 1)
            {
                setup.bot_pc.GetComponent<BoxCollider2D>().enabled = true;
            }

            if (setup.current == 2)
            {
                setup.mid_pc.GetComponent<BoxCollider2D>().enabled = true;
            }

            if (setup.current == 3)
            {
                setup.top_pc.GetComponent<BoxCollider2D>().enabled = true;
            }

            if (setup.bot_pc != null)
            {
                setup.bot_pc.GetComponent<CakeSlice>().EnableDecorations();
            }

            if (setup.mid_pc != null)
            {
                setup.mid_pc.GetComponent<CakeSlice>().EnableDecorations();
            }

            if (setup.top_pc != null)
            {
                setup.top_pc.GetComponent<CakeSlice>().EnableDecorations();
            }

        }

        void RemoveC(PickController pc)
        {

            // Mirrors AddC by turning that top collider off, then clears setup so the next
            // SliceMouseDown spawns a new cake.
            if (setup.current == 1)
            {
                setup.bot_pc.GetComponent<BoxCollider2D>().enabled = false;
            }
            if (setup.current == 2)
            {
                setup.mid_pc.GetComponent<BoxCollider2D>().enabled = false;
            }
            if (setup.current == 3)
            {
                setup.top_pc.GetComponent<BoxCollider2D>().enabled = false;
            }

            if (setup.bot_pc != null)
            {
                setup.bot_pc.GetComponent<CakeSlice>().DisableDecorations();
            }

            if (setup.mid_pc != null)
            {
                setup.mid_pc.GetComponent<CakeSlice>().DisableDecorations();
            }

            if (setup.top_pc != null)
            {
                setup.top_pc.GetComponent<CakeSlice>().DisableDecorations();
            }

            setup = null;
        }

        void Start()
        {
            container = gameObject.GetComponent<Container>();
            container.OnRemovedObject += RemoveC;
            container.OnReceivedObject += AddC;
        }
    }
}
