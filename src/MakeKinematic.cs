/*
 * Catches objects with a PickController that collide with it, freezes their physics, and restacks
 * them as its children.
 */
using System.Collections;
using UnityEngine;

namespace Zalmera
{
    public class MakeKinematic : MonoBehaviour
    {
        public bool SetLayer;
        public int sortOrder;
        public string layer;

        /// <summary>
        /// Waits until the end of the frame, then reparents the object and spaces every child in
        /// depth. Child i gets z = -0.1 - 0.5i, so children 0, 1 and 2 sit at -0.1, -0.6 and -1.1.
        /// </summary>
        private IEnumerator waitEnd(PickController pc)
        {
            yield return new WaitForEndOfFrame();
            if (SetLayer) pc.SetSortingOrderTo(sortOrder, layer);
            pc.transform.SetParent(transform);

            int c = transform.childCount;
            for (int i = 0; i < c; i++)
            {
                if (SetLayer)transform.GetChild(i).GetComponent<PickController>().SetSortingOrderTo(sortOrder, layer);
                transform.GetChild(i).localPosition = new Vector3(transform.GetChild(i).localPosition.x, transform.GetChild(i).localPosition.y,-0.1f + i * -0.5f);
            }
        }

        private void OnCollisionEnter2D(Collision2D col)
        {
            PickController pc = col.gameObject.GetComponent<PickController>();
            if (pc != null)
            {
                pc.RigidbodyObj.isKinematic = true;
                StartCoroutine(waitEnd(pc));
            }
        }
    }
}
