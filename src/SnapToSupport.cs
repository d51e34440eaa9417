/*
 * Hangs a draggable item on the closest support segment from a shared list. Start hooks handlers
 * to the pick controller's press, drag and release events and runs the release logic once, so a
 * nearby item starts hung. Dragging only previews the position and flip; releasing within 0.4
 * units also parents the item to the support, makes it kinematic and sets its sprite order.
 */
using System.Collections.Generic;
using UnityEngine;
using Zalmera;

namespace Zalmera{
public class SnapToSupport : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance; each handler scans it in order and acts on the first support close
    /// enough.
    /// </summary>
    public static List<ItemSupport> supports = new List<ItemSupport>();
	
	public bool snapped;

	public float Distance = 1;

	Rigidbody2D rigid;
	PickController pc;
	ClothSetup setup;

	public bool IsSnapped{

		get{
			foreach (var s in supports) {

				// Snapped here means directly parented to a support, independent of the snapped
				// field.
				if (s.transform == transform.parent) {

					return true;
				}
			}

			return false;
		}
	}

    void OnDraggHandler()
    {
		var self = transform.position;

		foreach(var support in supports){


			Vector3 closest_point = Vector3.zero;
			float d =  support.FindDistanceToSegment(self, out closest_point);


			if (d < Distance) {

				snapped = true;

				transform.position = closest_point;

				if(support.FlipOnSnap)
				{
					transform.localScale = new Vector3(-1, 1, 1);
				} else
				{
					transform.localScale = new Vector3(1, 1, 1);
				}

				return;
			}

			// Reset after each support that is too far, so snapped ends false only when no support
			// is within Distance.
			snapped = false;

		}


    }

	bool First = true;

    public void OnMouseUpHandler()
    {
		if (transform.parent != null) {
			if (transform.parent.GetComponent <Clothing> () != null) {
				return;
			}
		}

		var self = transform.position;

		foreach (var support in supports) {


			Vector3 closest_point = Vector3.zero;
			float d = support.FindDistanceToSegment (self, out closest_point);


			if (d < 0.4f) {
				// Only the call from Start is silent: Start clears First once it returns.
				if (!First)
				{
					SoundManager.Instance.Play(SoundManager.SoundType.Effect, "put outfit hanger back to closet");
				}



				transform.position = closest_point;

				transform.parent = support.transform;

				rigid.isKinematic = true;

				if (support.FlipOnSnap) {
					transform.localScale = new Vector3 (-1, 1, 1);
				} else {
					transform.localScale = new Vector3 (1, 1, 1);
				}

				var d1 = Vector3.Distance (support.end.position, support.start.position);
				var d2 = Vector3.Distance (support.start.position, closest_point);

				// Example: segment length 4, closest point 1 from start, start_order 10, end_order
				// 30: Lerp gives 15, and every child sprite gets order 15.
				var order = (int)Mathf.Lerp (support.start_order, support.end_order,d2 / d1);

				var spr = gameObject.GetComponentsInChildren<SpriteRenderer> ();

				foreach (var s in spr) {

					s.sortingOrder = order;
				} 

				setup.HangedSetup (order);

				snapped = true;
				return;
			}

		}

		// No support in reach: facing resets to unflipped, while parent and kinematic state stay
		// unchanged.
		transform.localScale = new Vector3 (1, 1, 1);

    }

	private void Down()
	{
		var self = transform.position;

		foreach(var support in supports)
		{
			Vector3 closest_point = Vector3.zero;
			float d =  support.FindDistanceToSegment(self, out closest_point);

			if (d < Distance) {

				SoundManager.Instance.Play(SoundManager.SoundType.Effect, "take outfit hanger from closet");

				return;
			}

		}

		SoundManager.Instance.Play(SoundManager.SoundType.Effect, "pick up clothes - generic op1");
	}

    void Start()
    {
		Help.FillComponent (gameObject, ref pc);
		Help.FillComponent (gameObject, ref rigid);
		Help.FillComponent (gameObject, ref setup);

		pc.OnMouseDrag += OnDraggHandler;
		pc.OnMouseUp += OnMouseUpHandler;
		pc.OnMouseDown += Down;

		OnMouseUpHandler();
		First = false;
    }
}
}
