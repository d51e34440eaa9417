/*
 * Makes an object vanish as soon as it is pressed, then asks its PickController to destroy it on
 * release.
 */
using Zalmera;
using UnityEngine;

namespace Zalmera
{

    public class DestroyOnPick : MonoBehaviour
    {
        PickController pc;

        void Down()
        {
            gameObject.SetActive(false);
        }
        void Up()
        {
            pc.SelfDestroy();
        }
        void Awake()
        {
            Help.FillComponent(gameObject, ref pc);
            pc.OnMouseDown += Down;
            pc.OnMouseUp += Up;
        }
    }
}
