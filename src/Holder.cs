/*
 * Spawns Prefab as a child of instantiatePos once the holder has been dragged over an OverCake
 * container for more than half a second, and never while a child already exists. Down restarts the
 * timer and sorts an existing child one step above the holder.
 */
using UnityEngine;

namespace Zalmera {
    public class Holder : MonoBehaviour {

        PickController pc;
        public GameObject Prefab;
        public Transform instantiatePos;
        float HoverTime = 0;
        float time = 0;

        void OverContainer (Container con) {
            if (con.tag != TagName.OverCake) {
                return;
            }
            if (instantiatePos.childCount != 0) {
                return;
            }
            // Adds the time since the last update; Down and NonContainer reset the timer, so a
            // drag that leaves all containers starts over. At 60 fps, about 31 frames over the
            // cake spawn the item.
            HoverTime += Time.time - time;
            time = Time.time;
            if (HoverTime > 0.5f) {
                GameObject ob = Instantiate (Prefab, instantiatePos.position, Quaternion.identity);
                ob.transform.parent = instantiatePos;
                ob.transform.Translate(0,0,-0.002f);
                // Kinematic, so physics does not move it while it rides on the holder.
                ob.GetComponent<Rigidbody2D> ().isKinematic = true;
                var obpc = ob.GetComponent<PickController> ();
                var order = gameObject.GetComponent<SpriteRenderer>().sortingOrder;
                obpc.SetSortingOrderTo(order, "S_DRAG");
                pc.ResetSpritesObj ();
                HoverTime = 0;
                SoundManager.Instance.Play (SoundManager.SoundType.Effect, "drop crunchy or paper 2");
            }
        }

        void NonContainer () {
            time = Time.time;
            HoverTime = 0;
        }

        void Down () {
            time = Time.time;
            HoverTime = 0;
            if (instantiatePos.childCount > 0) {
                var ob = instantiatePos.GetChild (0).gameObject;
                ob.GetComponent<Rigidbody2D> ().isKinematic = true;
                var obpc = ob.GetComponent<PickController> ();
                var order = gameObject.GetComponent<SpriteRenderer>().sortingOrder;
                obpc.SetSortingOrderTo(order + 1, "S_DRAG");
            }
        }

        // Use this for initialization
        void Start () {
            Help.FillComponent<PickController> (gameObject, ref pc);
            pc.OnMouseDown += Down;
            pc.OnMouseDragNoCollHit += NonContainer;
            pc.OnMouseDragCollHit += OverContainer;
        }
    }

}
