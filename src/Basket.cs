using Zalmera;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace Zalmera
{
    /// <summary>
    /// Basket that sparkles while it sits in a character's hand and bursts when shaken while
    /// dragged.
    /// </summary>
    [RequireComponent(typeof(Particle))]
    public class Basket : MonoBehaviour
    {
        PickController pc;
        Particle particle;
        void PickControllerMouseUp()
        {
            var cont = GetComponentInParent<Container>();
            if (cont != null)
            {
                // Particles stay on only when the parent Container is tagged CharHandL or
                // CharHandR. Any other drop turns them off.
                if ((cont.tag == TagName.CharHandL || cont.tag == TagName.CharHandR))
                {
                    particle.Enable();
                    return;
                }
            }
            particle.Disable();
        }
        void PickControllerMouseDown()
        {
            particle.Disable();
            ex = InputManager.Instance.GetMousePosition;
        }
        Vector3 ex;
        void Drag()
        {
            var current = InputManager.Instance.GetMousePosition;
            // A pointer jump of more than 0.7 units between drag callbacks counts as a shake. A
            // press starts ex at the pointer, so a basket picked up and held still stays whole.
            if (Vector2.Distance(current, ex) > 0.7f)
            {
                particle.Play();
            }
            ex = current;
        }
        void Start()
        {
            Help.FillComponent(gameObject, ref pc);
            Help.FillComponent(gameObject, ref particle);
            pc.OnMouseDown += PickControllerMouseDown;
            pc.OnMouseUp += PickControllerMouseUp;
            pc.OnMouseDrag += Drag;
        }
    }
}
