/*
 * Pours the dragged bottle into a glass. While it is dragged over a container tagged Chamapgne
 * whose Glass is not yet full, the bottle tilts above the glass and adds up the time spent there.
 * Once more than one second has been summed, it plays a pour sound, switches the glass to its full
 * sprite and disables that container's collider.
 */
using UnityEngine;

namespace Zalmera
{
    public class Wine : MonoBehaviour
    {
        private PickController pc;

        private float over;
        private float time;

        private void ContainerOver(Container con)
        {
            if (con.tag == TagName.Chamapgne)
            {
                Glass g = con.GetComponentInParent<Glass>();
                if (g.ren.sprite == g.full)
                {
                    return;
                }
                transform.localRotation = Quaternion.Euler(0, 0, 130);

                transform.position = con.transform.position + new Vector3(0.8f, 1.3f, 0);

                // Down, Up and NonContainer all reset time, so over only counts the hovering since
                // the last press, release or move away from a container.
                over += Time.time - time;
                time = Time.time;

                if (over > 1)
                {
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, "pour champagne into glass");
                    g.ren.sprite = g.full;
                    con.GetComponent<BoxCollider2D>().enabled = false;
                    over = 0;
                }
            }
        }

        private void NonContainer()
        {
            transform.localRotation = Quaternion.Euler(0, 0, 0);
            over = 0;
            time = Time.time;
        }

        private void Up()
        {
            transform.localRotation = Quaternion.Euler(0, 0, 0);
            over = 0;
            time = Time.time;
        }

        private void Down()
        {
            over = 0;
            time = Time.time;
        }

        private void Start()
        {
            Help.FillComponent(gameObject, ref pc);

            pc.OnMouseUp += Up;
            pc.OnMouseDragCollHit += ContainerOver;
            pc.OnMouseDragNoCollHit += NonContainer;
            pc.OnMouseDown += Down;
        }
    }
}
