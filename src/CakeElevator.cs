/*
 * Carries a cake out of a box. Push takes the cake from the contr container, restores its slice
 * prefabs, reduces toppers named Heart, Bear or Marry to their first child, and gathers the
 * decorations under collider. It then slides all of them left and parks them at level100. The
 * pushed flag, shown through the on and off objects, blocks a second push for two seconds until
 * Back runs. This object's own Container switches slice decorations on and off through its
 * received and removed events, and setup holds the cake last passed to Add.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Zalmera
{

    public class CakeElevator : MonoBehaviour
    {
        Container container;
        CakeSetup setup;
        /// <summary>
        /// Transforms to carry: the cake plus each loose decoration; the list is emptied once they
        /// are parked.
        /// </summary>
        List<Transform> trans = new List<Transform>();
        public Transform collider, level100, tr;
        bool pushed;
        public GameObject on, off;
        public Container contr;

        void Back()
        {
            pushed = false;
            on.SetActive(true);
            off.SetActive(false);
        }

        /// <summary>
        /// Detaches every carried transform so it moves in world space and shifts each one 0.1
        /// units left per frame for about 40 frames, roughly 4 units. It then clears the old
        /// contents of level100, drops ob's picks to sorting order 1, and reparents the carried
        /// transforms at level100.
        /// </summary>
        IEnumerator move(GameObject ob)
        {
            float i = 0;

            foreach (Transform t in trans)
            {
                t.parent = null;
            }

            while (i < 1f)
            {
                i += 0.025f;

                foreach (Transform t in trans)
                {
                    t.Translate(-0.1f, 0, 0);
                }

                yield return null;
            }

            int j = 0;
            // Destroy is deferred to the end of the frame, so childCount stays fixed while this
            // loop walks the children.
            while (j < level100.childCount)
            {
                Destroy(level100.GetChild(j).gameObject);
                j++;
            }

            PickController[] pcs = ob.GetComponentsInChildren<PickController>();

            for (int k = 0; k < pcs.Length; k++)
            {
                pcs[k].SetSortingOrderTo(1, "S_PICK");
            }

            foreach (Transform t in trans)
            {
                t.position = level100.position;
                t.parent = level100;
            }

            trans.Clear();

        }

        public void Push()
        {
            // Only the first child of tr is taken, and nothing happens while a previous push is
            // still locked.
            if (!pushed && tr.childCount > 0)
            {

                // if what is in the box is not yet eaten
                if (tr.GetChild(0).GetComponent<CakeSetup>().current != 0)
                {

                    PickController PC = tr.GetChild(0).GetComponent<PickController>();
                    contr.Remove(PC);
                    // Add sets setup to this cake, and the steps below read it.
                    Add(PC);

                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, "moving_belt_take_cake_in");

                    CakeSlice[] slices = PC.GetComponentsInChildren<CakeSlice>();
                    // Each slice's prefab is shown again with its box collider on and returned to
                    // the slice's initialParent.
                    foreach (var slice in slices)
                    {
                        GameObject prefab = slice.prefab;
                        prefab.SetActive(true);
                        prefab.GetComponent<PickController>().BoxColliderObj.enabled = true;
                        prefab.transform.parent = slice.initialParent;
                    }


                    trans.Add(PC.transform);

                    BoxCollider2D[] boxes = PC.GetComponentsInChildren<BoxCollider2D>();
                    foreach (var box in boxes)
                    {
                        box.enabled = false;
                    }

                    // enables eating
                    setup.eat.enabled = true;

                    // search through the box contents
                    for (int i = 0; i < setup.con.transform.childCount; i++)
                    {

                        GameObject cup = setup.con.transform.GetChild(i).gameObject;

                        if (cup.name.Contains("Heart"))
                        {
                            // The topper's first child is kept by moving it up beside the topper
                            // before the topper destroys itself.
                            cup.transform.GetChild(0).transform.parent = cup.transform.parent;
                            cup.GetComponent<PickController>().SelfDestroy();
                        }

                        if (cup.name.Contains("Bear"))
                        {
                            cup.transform.GetChild(0).transform.parent = cup.transform.parent;
                            cup.GetComponent<PickController>().SelfDestroy();
                        }

                        if (cup.name.Contains("Marry"))
                        {
                            cup.transform.GetChild(0).transform.parent = cup.transform.parent;
                            cup.GetComponent<PickController>().SelfDestroy();
                        }

                    }

                    for (int j = 0; j < collider.transform.childCount; j++)
                    {
                        if (collider.transform.GetChild(j).GetComponent<Decoration>())
                        {
                            trans.Add(collider.transform.GetChild(j));
                            // Kinematic bodies are not moved by physics, so the per-frame
                            // Translate alone carries them.
                            collider.transform.GetChild(j).GetComponent<Rigidbody2D>().isKinematic = true;
                        }
                    }

                    if (trans.Count > 0)
                    {

                        pushed = true;
                        on.SetActive(false);
                        off.SetActive(true);
                        // Back reopens the elevator after two seconds, while move runs at the same
                        // time.
                        Invoke("Back", 2);
                        StartCoroutine(move(PC.gameObject));
                    }



                }

            }
        }



        void Add(PickController pc)
        {
            // If no slice has been placed yet (current is 0), the cake's own me component is
            // switched off; each slice that exists then shows its decorations.
            setup = pc.GetComponent<CakeSetup>();

            if (setup.current == 0)
            {
                setup.me.enabled = false;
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

        void Remove(PickController pc)
        {

            // Reads setup rather than pc, so it acts on the cake last passed to Add.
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

        }

        void Start()
        {
            Help.FillComponent<Container>(gameObject, ref container);
            container.OnReceivedObject += Add;
            container.OnRemovedObject += Remove;
        }

    }

}
