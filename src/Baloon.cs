/*
 * Makes a picked object float: at start it detaches from its parent, gets negative gravity so it
 * rises, and draws on top. On release it falls if it sits inside a Container; otherwise it rises
 * again.
 */
using UnityEngine;

namespace Zalmera
{
    public class Baloon : MonoBehaviour
    {
        PickController pc;
        PolygonCollider2D[] polys;
        AudioController con;

        void Down()
        {

        }

        void Up()
        {

            // Inside a Container the balloon falls with normal gravity instead of rising.
            if (transform.GetComponentInParent<Container>())
            {
                pc.RigidbodyObj.gravityScale = 1;
            }
            else
            {
                pc.RigidbodyObj.isKinematic = false;
                pc.RigidbodyObj.gravityScale = -1;
                pc.SetSortingOrderTo(1000, "S_PICK");
            }

        }

        void OnTriggerEnter2D(Collider2D col)
        {

            if (col.gameObject.name == "Baloons")
            {
                pc.SelfDestroy();
            }

            if (col.gameObject.name == "Top")
            {
                con.Play();
            }

            // Every box and polygon collider of the pick ignores the touched collider, so only
            // objects on layer 13 keep blocking it.
            if (col.gameObject.layer != 13)
            {

                // Disable collision
                Physics2D.IgnoreCollision(col, pc.BoxColliderObj);
                foreach (var p in polys)
                {
                    Physics2D.IgnoreCollision(col, p);
                }

            }
        }

        void Start()
        {
            Help.FillComponent<PickController>(gameObject, ref pc);
            pc.OnMouseDown += Down;
            pc.OnMouseUp += Up;
            pc.RigidbodyObj.isKinematic = false;
            pc.RigidbodyObj.gravityScale = -1;

            polys = pc.GetComponents<PolygonCollider2D>();
            transform.parent = null;

            pc.SetSortingOrderTo(1000, "S_PICK");

            con = SoundManager.Instance.Init(SoundManager.SoundType.Effect, "balloon hit the ceiling", 1f, false, transform, true);
        }
    }
}
