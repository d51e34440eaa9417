/*
 * Tilts the object when it is dropped into a container tagged as Mic, and straightens it again as
 * soon as it is pressed, by listening to its PickController events.
 */
using UnityEngine;

namespace Zalmera
{
    public class Mic : MonoBehaviour
    {
        private PickController pc;

        private void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
            pc.OnWasAccepted += HandleWasAccepted;
        }

        private void HandleMouseDown()
        {
            transform.eulerAngles = Vector3.zero;
        }

        private void HandleWasAccepted(Container con)
        {
            if (con.tag == TagName.Mic)
            {
                transform.eulerAngles = new Vector3(0, 0, -65);
            }
        }
    }
}
