/*
 * Switches toDisable on while this object is seen by any camera and off when none sees it.
 */
using UnityEngine;

namespace Zalmera
{
    public class Mirror : MonoBehaviour
    {
        public GameObject toDisable;
        void OnBecameVisible()
        {
            toDisable.SetActive(true);
        }

        void OnBecameInvisible()
        {
            toDisable.SetActive(false);
        }
    }
}
