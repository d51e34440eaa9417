/*
 * Shrinks items dropped into the Container on the same object so they fit under Height, and gives
 * them unit scale again when they are removed. By default, Add starts a coroutine that waits until
 * the container stops animating. It then scales the item by Height divided by the top of its first
 * child's sprite bounds, and only shrinks, never enlarges. In Simple mode, Height is used directly
 * as the scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Zalmera
{
    [RequireComponent(typeof(Container))]
    public class Scaler : MonoBehaviour
    {
        public float Height;
        public bool Simple = false;
        public string SortLayer = string.Empty;

        private Container con;

        private IEnumerator wait(PickController pc)
        {
            yield return null;

            while (con.isAnimating)
            {
                yield return null;
            }

            // An item taken out or destroyed meanwhile keeps the scale Remove gave it.
            if (pc == null || pc.transform.parent != transform)
                yield break;

            if (pc.transform.childCount > 0)
            {
                SpriteRenderer ren = pc.transform.GetChild(0).GetComponent<SpriteRenderer>();
                if (ren != null)
                {
                    // For example, Height 2 with a sprite top at 4 gives 0.5, so the scale becomes
                    // (0.5, 0.5, 1) and a local y of 1 becomes 0.5.
                    float factor = Height / ren.bounds.max.y;
                    if (factor < 1)
                    {
                        pc.transform.localScale = new Vector3(factor, factor, 1);
                        pc.transform.localPosition = new Vector3(pc.transform.localPosition.x, pc.transform.localPosition.y * factor, pc.transform.localPosition.z);
                    }
                }
            }
        }

        private void Add(PickController pc)
        {
            if (Simple == false)
            {
                StartCoroutine(wait(pc));
            }
            else
                pc.transform.localScale = new Vector3(Height, Height, 1);

            if (SortLayer != string.Empty)
                pc.SetSortingOrderTo(-1, SortLayer);
        }

        private void Remove(PickController pc)
        {
            pc.transform.localScale = new Vector3(1, 1, 1);
        }

        private void Start()
        {
            Help.FillComponent(gameObject, ref con, Help.Fill.Default);
            con.OnReceivedObject += Add;
            con.OnRemovedObject += Remove;
        }
    }
}
