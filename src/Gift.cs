/*
 * Turns a received gift item into its wrapped form. It waits for the container's animation to
 * finish, discards the item, and passes the wrapped gift from Swap to MoveContainer.
 */
using Zalmera;
using UnityEngine;

namespace Zalmera
{
    public class Gift : MonoBehaviour
    {
        Container con;
        public Container MoveContainer;
        System.Collections.IEnumerator waitEnd(PickController pc)
        {
            while (con.isAnimating)
            {
                yield return null;
            }


                con.Discard(pc);
                GiftItem g = pc.GetComponent<GiftItem>();
                MoveContainer.Receive(g.Swap());

        }
        void Add(PickController pc)
        {
            StartCoroutine(waitEnd(pc));
        }
        void Start()
        {
            Help.FillComponent(gameObject, ref con);
            con.OnReceivedObject += Add;

        }
    }
}
