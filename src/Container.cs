/*
 * Turns a GameObject into a slot that takes PickController objects as children, places them
 * against its own anchor and reports each change through its Action fields. On Start it registers
 * in GameManager.Instance.allContainers, and OnDestroy removes it again. Receive decides whether
 * to accept, may first discard the previous item, sets the new local position and then moves it
 * there instantly or through the YMove coroutine. The field lastPC links Receive, YMove, Discard
 * and DestroyRecivedObj. HideContent disables child box colliders and restores only the ones it
 * disabled.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
	
namespace Zalmera {
	
	[RequireComponent(typeof(Rigidbody2D))]
	[RequireComponent(typeof(BoxCollider2D))]
	public class Container : MonoBehaviour {

		public Action<PickController> OnReceivedObject;
		public Action<PickController> OnRemovedObject;
		public Action<PickController> OnDiscardObject;

		public TagName tag;
		public bool setZtoZero = true;
		public bool AcceptMultipleObj;
		public bool descardLastItem;
		public bool moveAnimation;
		public bool goToAnchorY;
		public bool goToAnchorX;
		public bool destroyObj;
		public bool scanOnStart = true;
		public bool CalcFromBase = false;
		public float insertFromAboveDistance;
		public AudioClip ClipOnAdd;
		public AudioClip ClipOnRemoved;
		public bool IgnoreBack;
		[HideInInspector]
		public bool isAnimating;


		/// <summary>
		/// Cached in Awake so Disabled works before Start runs; box and poly are only filled in
		/// Start.
		/// </summary>
		Collider2D _coll;
		PickController lastPC;
		List<BoxCollider2D> BoxCol2DList;
		bool _contentHidden;

		[HideInInspector]
		public BoxCollider2D box;
		[HideInInspector]
		public PolygonCollider2D poly;

		public bool ContentHidden {
			get { return _contentHidden; }
		}

		/// <summary>
		/// True only when no child Transform is attached, whatever kind of object the child is.
		/// </summary>
		public bool IsEmpty {
			get {
				return transform.childCount > 0 ? false : true;
			}
		}

		public bool Disabled {
			get {
				return (!_coll.enabled);
			}
			set {
				_coll.enabled = !value;
			}
		}

		void Awake () {
			_coll = GetComponent<Collider2D>();
		}

		void Start () {	
			GameManager.Instance.allContainers.Add(this);
			box = gameObject.GetComponent<BoxCollider2D>();
			poly = gameObject.GetComponent<PolygonCollider2D>();
			gameObject.layer = LayerMask.NameToLayer("L_INTERACT");

			if(scanOnStart){
				RefreshObjPositon();
			}
		
			var SimpleSprite = gameObject.GetComponent<SpriteRenderer>();

			// Only sprites literally named "solid", on objects whose name lacks "Decoration", get
			// the shared GameManager material.
			if(SimpleSprite != null && SimpleSprite.sprite != null && SimpleSprite.sprite.name == "solid"
			   && !gameObject.name.Contains("Decoration")){
				SimpleSprite.material = GameManager.Instance.mat;
			}
		}

		void OnDestroy(){
			GameManager.Instance.allContainers.Remove(this);
		}

		void OnDrawGizmosSelected () {
			gameObject.layer = LayerMask.NameToLayer("L_INTERACT");
		}

		/// <summary>
		/// Snaps children already placed under the container in the scene using the same axis rules
		/// as Receive, without the hand offset. Each child must carry a PickController.
		/// </summary>
		void RefreshObjPositon(){

			foreach(Transform child in transform){

				Vector3 newObjPos = child.localPosition;
				float polyBase = 0f;
			
				if(CalcFromBase){
					// Negated so the collider's base point, not its pivot, lands on the anchor
					// line: PolyCollBasePoint 0.5 gives local y -0.5.
					polyBase = -child.GetComponent<PickController>().PolyCollBasePoint;
				}

				if(goToAnchorX){
					newObjPos = new Vector3(0 , newObjPos.y, newObjPos.z);
				}

				if(goToAnchorY){
					newObjPos = new Vector3(newObjPos.x , polyBase, newObjPos.z);

				}
		
				if(setZtoZero){
					newObjPos = new Vector3(newObjPos.x, newObjPos.y, 0f);
				}
			child.localPosition = newObjPos;

			}

			if(GetComponent<SpriteRenderer>() != null){
				foreach (Transform child in transform){
					child.GetComponent<PickController>().SetSortingOrderTo(GetComponent<SpriteRenderer>().sortingOrder , "S_PICK");
				}
			}
		}

		public void Receive(PickController pc){



			// IsEmpty is read before pc is parented, so it reflects earlier contents only.
			if(!descardLastItem && !IsEmpty && !AcceptMultipleObj){
				return;
			}

			// A destroying container refuses any object whose own nested containers still hold
			// children, so held items are not destroyed with it.
			if(destroyObj){
				Container[] childs = pc.GetComponentsInChildren<Container>();


				foreach (Container c in childs){
				
					if(c.transform.childCount > 0){
						return;
					}
				}

			}


			// On the first receive lastPC is null and Discard returns at once.
			if(descardLastItem && !AcceptMultipleObj){
				pc.BoxColliderObj.enabled = false;
				Discard(lastPC);
			}


			lastPC = pc;

			pc.transform.SetParent(transform);
			pc.RigidbodyObj.isKinematic = true;			

			if(GetComponent<SpriteRenderer>() != null){
				pc.SetSortingOrderTo(GetComponent<SpriteRenderer>().sortingOrder , "S_PICK");
			}

			// Example: local (1.2, 3, -2) with both anchor flags, CalcFromBase, base point 0.5 and
			// setZtoZero becomes (0, -0.5, 0).
			Vector3 newObjPos = pc.transform.localPosition;
			float polyBase = 0f;

			if(CalcFromBase){
				polyBase = -pc.PolyCollBasePoint;
			}

			if(goToAnchorX){
				newObjPos = new Vector3(0 , newObjPos.y, newObjPos.z);
			}
			
			if(goToAnchorY){
				newObjPos = new Vector3(newObjPos.x , polyBase, newObjPos.z);
			}

			if(setZtoZero){
				newObjPos = new Vector3(newObjPos.x, newObjPos.y, 0f);
			}

			if(tag == TagName.CharHandL || tag == TagName.CharHandR){
				newObjPos.y += pc.HoldingOffset;
			}

			if(moveAnimation){
				StartCoroutine(YMove(pc.transform, newObjPos));
			} else {
				pc.transform.localPosition = newObjPos;

			}

			pc.TriggerWasAccepted(this);
			if(OnReceivedObject != null){
				OnReceivedObject (pc);
			}
			if(ClipOnAdd != null){
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, ClipOnAdd.name);
			}
			// With animation on, YMove destroys the object after the move instead.
			if(destroyObj && !moveAnimation){
				DestroyRecivedObj();
			}

			// Inside a character, the item takes the character sprite's sorting order and layer,
			// overriding the container's order set above.
			if(transform.parent != null && transform.parent.GetComponent<CharController>() != null){
				SpriteRenderer sp = transform.parent.GetComponent<SpriteRenderer>();
				pc.SetSortingOrderTo(sp.sortingOrder , sp.sortingLayerName);
			}


		}

		public void Remove(PickController pc){
			pc.TriggerWasRemoved(this);
			if(OnRemovedObject != null){
				OnRemovedObject (pc);
			}
			if(ClipOnRemoved != null){
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, ClipOnRemoved.name);
			}
		}

		public void Discard(PickController pc){
			if(pc == null){
				return;
			}
			pc.transform.parent = null;
			pc.RigidbodyObj.isKinematic = false;
			pc.BoxColliderObj.enabled = true;
			if(OnDiscardObject != null){
				OnDiscardObject(pc);
			}
		}

		/// <summary>
		/// The counter rises 0.1 per frame, so each leg takes about ten frames. A nonzero
		/// insertFromAboveDistance adds a first leg to a point that far above the target. The
		/// object's box collider is off for the whole move.
		/// </summary>
		IEnumerator YMove(Transform obj, Vector3 to){
			isAnimating = true;

			BoxCollider2D objCollider = obj.GetComponent<BoxCollider2D>();
			objCollider.enabled = false;

			Vector3 from = obj.localPosition;
			float counter = 0f;
			float speed = .1f;

			if(insertFromAboveDistance != 0){
				while(counter < 1){
					counter += speed;
					obj.localPosition = Vector3.Lerp(from, new Vector3(to.x ,to.y + insertFromAboveDistance, to.z),counter);
					yield return null;
				}
				counter = 0f;
				from = obj.localPosition;
			}


			while(counter < 1){
				counter += speed;
				// Vector2.Lerp drops z, so the next line restores the target z.
				obj.localPosition = Vector2.Lerp(from, to ,counter);
				obj.localPosition = new Vector3(obj.localPosition.x, obj.localPosition.y, to.z);
				yield return null;
			}

			objCollider.enabled = true;

			// The moved object is the one destroyed, even when a later one is already lastPC.
			if(destroyObj){
				lastPC = obj.GetComponent<PickController>();
				DestroyRecivedObj();
			}
			
			if(GetComponent<SpriteRenderer>() != null){
				obj.GetComponent<PickController>().SetSortingOrderTo(GetComponent<SpriteRenderer>().sortingOrder , "S_PICK");
			}
			isAnimating = false;
		}

		void DestroyRecivedObj(){
			print(lastPC.name + " will be destroyed!");
			lastPC.SelfDestroy();
			lastPC = null;
		}

		/// <summary>
		/// GetComponentsInChildren also returns this object's own BoxCollider2D. Only colliders
		/// that were enabled are recorded, so unhiding leaves disabled ones off. Unhiding without a
		/// prior hide just re-enables this box.
		/// </summary>
		public void HideContent(bool hide){

			if(hide){
				BoxCol2DList = new List<BoxCollider2D>();
				BoxCollider2D[] CompoBox = GetComponentsInChildren<BoxCollider2D>();

				foreach (BoxCollider2D box in CompoBox) {
					if(box.enabled){
						BoxCol2DList.Add(box);
						box.enabled = false;
					}
				}
				GetComponent<BoxCollider2D>().enabled = false;
				_contentHidden = true;
			}
			else{
				if(BoxCol2DList != null){
					foreach (BoxCollider2D box in BoxCol2DList) {
						box.enabled = true;
					}
				}
				GetComponent<BoxCollider2D>().enabled = true;
				_contentHidden = false;
			}
		}

	}
}
