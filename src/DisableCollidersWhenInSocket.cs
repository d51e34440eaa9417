/*
 * Deactivates the GameObjects of a list of other Containers while this object's Container holds an
 * object, and reactivates them when it is removed.
 */
using UnityEngine;
using Zalmera;

namespace Zalmera
{
    public class DisableCollidersWhenInSocket : MonoBehaviour
    {

        #region Inpsector

        public Container[] DisableThese;
   
        private Container c;

        #endregion

        void Start()
        {
            c = GetComponent<Container>();
            c.OnReceivedObject += HandleOnReceivedObject;
            c.OnRemovedObject += HandleOnRemovedObject;
        }

        void HandleOnReceivedObject (PickController pc)
        {
            // Every listed container is switched off on each receive, whatever object arrived.
            foreach(Container cc in DisableThese)
            {
                cc.gameObject.SetActive(false);
            }
        }

        void HandleOnRemovedObject (PickController pc)
        {
            // Reactivates all listed containers, even ones that were inactive before the receive.
            foreach (Container cc in DisableThese)
            {
                cc.gameObject.SetActive(true);
            }
        }


    }
}
