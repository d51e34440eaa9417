/*
 * Makes a cake slice draggable between its home spot and a stand. On press and on release it
 * reports to CakeRig, and a release outside any Container snaps it back to the saved home position
 * and parent. Its decoration colliders stay off until a stand enables them. Enabling also
 * publishes the decoration renderers to the shared list that Decoration previews draw into.
 */
using Zalmera;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{

    [RequireComponent(typeof(PickController))]
    public class CakeSlice : MonoBehaviour
    {
        public SliceType type;
        public SpriteRenderer renderer;
        public BoxCollider2D[] Decorations;
        public Transform TopDecorations;
        public GameObject prefab;
        List<SpriteRenderer> DecorationRenderers = new List<SpriteRenderer>();
        PickController pc;

        [HideInInspector]
        public Transform initialParent;
        [HideInInspector]
        public Vector3 initialPos;
        /// <summary>
        /// Turns on each decoration collider and every BoxCollider2D beneath it, then appends this
        /// slice's renderers to Decoration.renderers. Each call appends again, so calls pair with
        /// DisableDecorations, which removes one entry per renderer.
        /// </summary>
        public void EnableDecorations()
        {
            foreach (var d in Decorations)
            {

                d.enabled = true;
                var boxes = d.GetComponentsInChildren<BoxCollider2D>();
                foreach (var b in boxes)
                {
                    b.enabled = true;
                }
            }
            Decoration.renderers.AddRange(DecorationRenderers);
        }
        public void DisableDecorations()
        {

            foreach (var d in Decorations)
            {

                d.enabled = false;
                var boxes = d.GetComponentsInChildren<BoxCollider2D>();
                foreach (var b in boxes)
                {
                    b.enabled = false;
                }
            }
            foreach (var sr in DecorationRenderers)
            {
                Decoration.renderers.Remove(sr);
            }
        }

        void MouseDown()
        {
            CakeRig.Instance.SliceMouseDown(type, renderer.sprite);
            pc.checkTrigger = false;
        }
        /// <summary>
        /// A release with no parent, or under a parent without a Container, restores the saved
        /// home, a kinematic body and Default sorting. Both branches do the same reset.
        /// </summary>
        void MouseUp()
        {
            CakeRig.Instance.SliceMouseUp();

            if (transform.parent == null)
            {
                transform.position = initialPos;
                transform.parent = initialParent;
                pc.RigidbodyObj.isKinematic = true;
                pc.SetSortingOrderTo(0, "Default");
                gameObject.SetActive(true);
                return;
            }
            var con = transform.parent.GetComponent<Container>();
            if (con == null)
            {
                transform.position = initialPos;
                transform.parent = initialParent;
                pc.RigidbodyObj.isKinematic = true;
                pc.SetSortingOrderTo(0, "Default");
                gameObject.SetActive(true);
            }

        }
        void Start()
        {
            // Keeps an inactive copy of the slice, placed at its start position, in prefab.
            prefab = Instantiate(gameObject, transform.position, Quaternion.identity);
            prefab.SetActive(false);
            initialPos = transform.position;
            initialParent = transform.parent;

            Help.FillComponent(gameObject, ref pc);
            pc.OnMouseUp += MouseUp;
            pc.OnMouseDown += MouseDown;
            // Only decorations whose Container has the Decoration tag add a renderer to the shared
            // preview list.
            foreach (var d in Decorations)
            {
                if (d.GetComponent<Container>().tag == TagName.Decoration)
                {
                    DecorationRenderers.Add(d.GetComponent<SpriteRenderer>());
                }
            }
            // A slice starts with its decorations off until a stand calls EnableDecorations.
            DisableDecorations();
        }

        public enum SliceType : byte
        {
            Bottom,
            Mid,
            Top
        }
    }
}
