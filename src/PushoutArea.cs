/*
 * Pushes pickable objects out of this trigger: each physics step one stays inside, it moves 0.24
 * units along x, unless it is the top-most pick, inside a container, or cannot move.
 */
using Zalmera;
using UnityEngine;

public class PushoutArea : MonoBehaviour
{
    void OnTriggerStay2D(Collider2D collider)
    {
        PickController pc = collider.GetComponent<PickController>();
        if(pc!=null && pc != InputManager.Instance.TopMost)
        {
            Vector3 newPos = pc.transform.position;
            newPos.x += 0.24f;

            if(pc.GetComponentInParent<Container>()==null && !pc.disableMove)
            {
                pc.transform.position = newPos;
                pc.onFreezeLayer = true;
                pc.SetSpritesSortingOrders();
            }
        }
    }
}
