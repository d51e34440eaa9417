using UnityEngine;
using System.Collections;

namespace Zalmera
{
    public class Bill : MonoBehaviour
    {
        PickController pc;
        Vector3 save;
        bool ex, once;

        void Up()
        {
            if (save == InputManager.Instance.GetMousePosition)
            {
                if (ex)
                {
                    once = true;
                }
            }
        }

        /// <summary>
        /// ex remembers whether the slip was already out; a drag then leaves once false so Move can
        /// slide it again.
        /// </summary>
        void Down()
        {

            ex = once;
            once = false;
            save = InputManager.Instance.GetMousePosition;
        }

        void Start()
        {
            Help.FillComponent<PickController>(gameObject, ref pc);
            pc.OnMouseDown += Down;
            pc.OnMouseUp += Up;
        }

        IEnumerator door()
        {

            // Set first so Move cannot restart the slide while it runs; 20 steps of 0.05 bring i
            // to 1.
            once = true;
            Movement move = new Movement(Vector3.up * 0.4f, gameObject);
            float i = 0;
            while (i < 1f)
            {
                i += 0.05f;
                move.Move(i);
                yield return null;
            }
            GetComponent<BoxCollider2D>().enabled = true;
            enabled = false;
        }

        public void Move()
        {
            Container c = GetComponentInParent<Container>();
            if (!once && c != null)
            {
                StartCoroutine(door());
            }
        }
    }
}
