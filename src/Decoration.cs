/*
 * Shows a placement preview while a decoration is held. On press, every renderer in the shared
 * static list, which slices fill, takes this decoration's sprite at half opacity and is pulled
 * forward. On release, each goes back to its saved depth and becomes fully transparent.
 */
using Zalmera;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class Decoration : MonoBehaviour
    {
        PickController pc;
        public SpriteRenderer ren;
        List<float> savedZ = new List<float>();
        public static List<SpriteRenderer> renderers = new List<SpriteRenderer>();
        void Down()
        {
            foreach (var ren in renderers)
            {
                // savedZ is filled in list order and read back in the same order by Up, so the list
                // must not change between press and release.
                savedZ.Add(ren.transform.position.z);
                // The new z is the parent's z minus 0.02 plus its own world z, so with the parent
                // at 0, a z of 0.3 becomes 0.28.
                ren.transform.position = new Vector3(ren.transform.position.x, ren.transform.position.y, ren.transform.parent.position.z - 0.02f + ren.transform.position.z);
                ren.sprite = this.ren.sprite;
                ren.color = new Color(1, 1, 1, 0.5f);
            }
        }
        void Up()
        {
            foreach (var ren in renderers)
            {
                ren.transform.position = new Vector3(ren.transform.position.x, ren.transform.position.y, savedZ[0]);
                savedZ.RemoveAt(0);
                ren.color = new Color(0, 0, 0, 0);
            }
        }
        void Start()
        {
            Help.FillComponent(gameObject, ref pc);
            pc.OnMouseDown += Down;
            pc.OnMouseUp += Up;
        }
    }
}
