/*
 * Lets a cream tube pipe blobs onto a decorating area. While the tube is dragged over a Container
 * tagged FreeDecoration, it spawns a blob after each quarter second of hover and hands it to that
 * container. On release the tube glides back to where it started.
 */
using Zalmera;
using UnityEngine;

namespace Zalmera
{

    public class Cream : MonoBehaviour
    {
        PickController pc;
        float last;
        float hoverTime;
        Vector3 pos;
        public GameObject prefab;
        void DragOver(Container con)
        {
            if (con.tag != TagName.FreeDecoration)
            {
                return;
            }
            // Time over the spot adds up. At 60 fps a blob appears about every 15 to 16 frames.
            hoverTime += Time.time - last;
            last = Time.time;
            if (hoverTime > 0.25f)
            {
                var o = Instantiate(prefab, transform.position, Quaternion.identity);
                con.Receive(o.GetComponent<PickController>());
                // Each blob gets a z push of 0.001 times its absolute local y, so a blob at local
                // y -40 moves 0.04 along its own z.
                var value = 0.001f * o.transform.localPosition.y;
                if (value < 0f)
                {
                    value *= -1f;
                }
                o.transform.Translate(0, 0, value);
                hoverTime = 0;


            }
        }
        /// <summary>
        /// Leaving the area resets the timer and moves last to now, so time spent off the area
        /// never counts.
        /// </summary>
        private void DragOverNo()
        {
            last = Time.time;
            hoverTime = 0;
        }
        void Down()
        {
            transform.GetChild(0).rotation = Quaternion.Euler(0, 0, 180);

        }
        System.Collections.IEnumerator go_back()
        {
            pc.RigidbodyObj.isKinematic = true;

            float rap = 0f;
            // Each frame t grows by 0.05 while lerping from the current position, so the tube
            // eases in and lands on pos after 20 frames.
            while (rap < 1f)
            {
                rap += 0.05f;
                transform.position = Vector3.Lerp(transform.position, pos, rap);
                yield return null;

            }
            pc.SetSortingOrderTo(0, "S_PICK");
        }
        void Up()
        {
            transform.GetChild(0).rotation = Quaternion.Euler(0, 0, 0);
            StartCoroutine(go_back());
        }
        void Start()
        {
            Help.FillComponent(gameObject, ref pc);
            pc.OnMouseDragCollHit += DragOver;
            pc.OnMouseDragNoCollHit += DragOverNo;
            pc.OnMouseDown += Down;
            pc.OnMouseUp += Up;

            pos = transform.position;

        }
    }
}
