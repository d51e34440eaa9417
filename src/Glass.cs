using UnityEngine;

namespace Zalmera {
    public class Glass : MonoBehaviour {

        PickController pc;
        public Sprite full;
        public Sprite empty;
        public SpriteRenderer ren;

        float over = 0;

        float time = 0;

        AudioController cont;

        public BoxCollider2D box;

        /// <summary>
        /// Empties the glass once it has spent more than one second in total over a character
        /// mouth, about 61 frames at 60 fps. The clock restarts on press, on release, and when the
        /// drag touches no container or another container.
        /// </summary>
        void ContainerOver (Container con) {
            if (con.tag != TagName.CharMouth || ren.sprite == empty) {
                time = Time.time;
                return;
            }
            over += Time.time - time;
            time = Time.time;
            if (!cont.IsPlaying) {
                cont.Play ();
            }
            if (over > 1f) {
                over = 0;
                ren.sprite = empty;
                box.enabled = true;
				cont.Stop();
            }
        }

        void NonContainer () {
            cont.Stop ();
            over = 0;
            time = Time.time;
        }

        void Up () {
            cont.Stop ();
            over = 0;
            time = Time.time;
        }

        void Down () {
            cont.Stop ();
            over = 0;
            time = Time.time;
        }

        // Use this for initialization
        void Start () {
            Help.FillComponent<PickController> (gameObject, ref pc);
            pc.OnMouseUp += Up;
            pc.OnMouseDragCollHit += ContainerOver;
            pc.OnMouseDragNoCollHit += NonContainer;
            pc.OnMouseDown += Down;
            cont = SoundManager.Instance.Init (SoundManager.SoundType.Effect, "drinking 2");
        }
    }

}
