/*
 * Manages one clothing slot on a character. Its Container reports garments placed or removed, and
 * the slot checks whether each garment fits the wearer's type, dresses it for the current stance
 * and scales it. It folds and drops the previous or rejected garment. Start adopts a garment
 * already parented under the slot, and StanceChanged must be called when the wearer changes stance
 * so the worn look follows. drop animates a discarded garment falling from the slot towards the
 * floor and then settles its physics and sorting.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace Zalmera {
	public class Clothing : MonoBehaviour {

		[HideInInspector]
		public CharController character;
		Container container;

		ClothSetup current_outfit;

		SpriteRenderer ren;

		public UnityEvent onAdd;
		public UnityEvent onRemove;

		public bool Mute;
		public bool removeAnim = true;

		/// <summary>
		/// Reads character.CharType, so character must be non-null. Every caller checks this first.
		/// </summary>
		bool Ok(CharController.CharacterType[] ch) {
			foreach (CharController.CharacterType c in ch) {
				
				if (c == character.CharType) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The character is searched from this object upward, and the Container and SpriteRenderer
		/// must be on this object.
		/// </summary>
		void Start() {
			gameObject.FillComponent(ref character, Help.Fill.Parent);

			gameObject.FillComponent(ref container);
			container.OnReceivedObject += AddOutfit;
			container.OnRemovedObject += RemoveOutfit;

			gameObject.FillComponent(ref ren);

			//init fill
			if (transform.childCount > 0) {
				//update
				transform.GetChild(0).gameObject.FillComponent(ref current_outfit);
				// The first child is expected to carry ClothSetup. A garment that does not fit is
				// folded and discarded, while one with no character present is simply stood up.
				if (character!=null && !Ok(current_outfit.compattible_character)) {
					//fold if not compattible
					current_outfit.FoldedSetup(ren.sortingOrder);
					container.Discard(current_outfit.gameObject.GetComponent<PickController>());
					current_outfit = null;
				} else {
					//else stand
					current_outfit.StandingSetup(ren.sortingOrder, character);
					SetScale();
				}

			}
		}
		public void AddOutfit(PickController obj) {
			// Scale is reset first, so wearer types that SetScale does not handle keep 1.
			obj.transform.localScale = new Vector3(1f,1f,1f);
			if (onAdd!=null) {
				onAdd.Invoke();
			}

			//characters:
			//MOM,DAD,TEENBOY,TEENGIRL,BABYBOY,BABAYGIRL,BOY,GIRL
			
			//pickcontroller data dressing in order to cast to clothsetup object
			ClothSetup set = obj.GetComponent<ClothSetup>();
			if (character!=null) {//scenes with clothsetup but without charcontroller
				if (Ok(set.compattible_character)) {
					// The old garment is folded and discarded before it is replaced, so only one
					// garment stays in the slot.
					if (current_outfit != null) {
						current_outfit.FoldedSetup(ren.sortingOrder);
						container.Discard(current_outfit.gameObject.GetComponent<PickController>());


						//Drop
						if (removeAnim) {
							StartCoroutine(drop(current_outfit));
						}
					}
					current_outfit = set;

					if (!Mute) {
						SoundManager.Instance.Play(SoundManager.SoundType.Effect, "put on clothes - generic op1", 1, false,false,true,0,null);
					}

					// With sorting order 0 and no standing reference, the garment is first set to
					// order 1. The switch then passes 0, which the setups ignore, so order 1
					// stays.
					if (ren.sortingOrder == 0 && character.Standing == null) {
						current_outfit.StandingSetup(1, character);
					}

					switch (character.CurrentStance) {
					case CharController.StanceTypes.STANDING:
						current_outfit.StandingSetup(ren.sortingOrder, character);
						break;
					case CharController.StanceTypes.SITTING:
						current_outfit.SittingSetup(ren.sortingOrder, character);
						break;
					case CharController.StanceTypes.SLEEPING:
						current_outfit.SleepingSetup(ren.sortingOrder,character);
						break;
					}
				} else {
					
					//not compattible, dropping
					container.Discard(obj);
					set.FoldedSetup(ren.sortingOrder);

					//Drop
					if (removeAnim) {
						StartCoroutine(drop(obj.GetComponent<ClothSetup>()));
					}
				}
			} else {
				// Without a character there is no compatibility check; the previous garment is
				// folded and discarded from the container.
				if (current_outfit != null) {
					current_outfit.FoldedSetup(ren.sortingOrder);
					container.Discard(current_outfit.gameObject.GetComponent<PickController>());

					//Drop
					if (removeAnim) {
						StartCoroutine(drop(current_outfit));
					}
				}
				current_outfit = set;
				
				current_outfit.StandingSetup(this.ren.sortingOrder, this.character);
			}

			SetScale();
		}

		/// <summary>
		/// Only MOM, TEENBOY, TEENGIRL and DAD change scale. Other types keep the scale of 1 set
		/// when the garment was added.
		/// </summary>
		void SetScale() {
			if (character == null) {return;}
			if (current_outfit == null) {return;}
			switch (character.CharType) {
				case CharController.CharacterType.MOM:
					current_outfit.transform.localScale = new Vector3(current_outfit.momMultiply, current_outfit.momMultiply, 1);
				break;
				case CharController.CharacterType.TEENBOY:
					current_outfit.transform.localScale = new Vector3(current_outfit.teenMultiply, current_outfit.teenMultiply,1);
				break;
				case CharController.CharacterType.TEENGIRL:
					current_outfit.transform.localScale = new Vector3(current_outfit.teenMultiply, current_outfit.teenMultiply,1);
				break;
				case CharController.CharacterType.DAD:
					current_outfit.transform.localScale = new Vector3(1,1,1);
					break;
			}
		}
		/// <summary>
		/// Re-applies the pose for the wearer's current stance and does nothing if no garment is
		/// worn.
		/// </summary>
		public void StanceChanged() {//for stance changing
			if (character == null) {return;}
			if (current_outfit!=null) {
				switch (character.CurrentStance) {
					case CharController.StanceTypes.STANDING:
						current_outfit.StandingSetup(ren.sortingOrder, character);
						break;
					case CharController.StanceTypes.SITTING:
						current_outfit.SittingSetup(ren.sortingOrder, character);
						break;
					case CharController.StanceTypes.SLEEPING:
						current_outfit.SleepingSetup(ren.sortingOrder,character);
						break;
				}
			}
		}
		/// <summary>
		/// Freezes the garment, slides it straight down from the slot, then makes it kinematic only
		/// if its landing point is over the L_FREEZE layer.
		/// </summary>
		public IEnumerator drop(ClothSetup current_outfit) {
			bool isDummy = false;
			if (!isDummy) {
				PolygonCollider2D col = GetComponentInParent<PolygonCollider2D>();
				
				
				Rigidbody2D rgd = current_outfit.GetComponent<Rigidbody2D>();
				rgd.isKinematic = true;

				
				//finding lowest Y of hanger, doesn't matter
				Vector2[] pt = col.points;
				// Animation progress. It grows by 0.07 each frame, so the loop takes 15 frames and
				// ends at 1.05, which Lerp clamps to the end point.
				float i = 0;
				Vector2 dwn = Vector2.zero;

				// dwn starts at zero, so only points below the local origin replace it, and it
				// stays at zero if none are lower.
				foreach (Vector2 point in pt) {
					if (point.y < dwn.y) {
						dwn = point;
					}
				}
				//finding lowest Y of cloth
				PolygonCollider2D ocol = current_outfit.GetComponent<PolygonCollider2D>();
				pt = ocol.points;
				Vector2 dwn2 = Vector2.zero;
				foreach (Vector2 point in pt) {
					if (point.y < dwn2.y) {
						dwn2 = point;
					}
				}

				//distances in point of local coordinates
				Vector2 pos = new Vector2(transform.parent.position.x,transform.parent.position.y) + dwn;
				// Distance from the hanger's lowest point to the slot, used as the fall length.
				float dist = Vector2.Distance(pos, transform.position);

				//down position of cloth according lowest clothing point. if dist is lesser than it, cloth drops to that point
				float ypos = (Vector3.down * dist + current_outfit.transform.position + new Vector3(dwn2.x, dwn2.y)).y;
				
				// Shortens the fall so the garment's lowest point stops at y 0. For example, a
				// garment at y 2 with its lowest point at -0.5 and a distance of 3 gives ypos
				// -1.5, so the distance becomes 1.5 and the garment stops at y 0.5.
				if (ypos < 0) {
					dist += ypos;
				}
				
				//dist is a distance between hanger ground level and point where cloth must appear 
				Movement move = new Movement(Vector3.down*dist, current_outfit.gameObject);
				
				current_outfit.transform.rotation = Quaternion.identity;
				while (i < 1) {
					i += 0.07f;
					move.Move(i);
					yield return null;
				}

				PickController pc = current_outfit.GetComponent<PickController>();

				// The bottom centre of the hanger collider's bounds is the point tested against
				// the floor layer.
				Vector2 colliderBasePoint = (Vector2)col.bounds.center - new Vector2(0, col.bounds.extents.y);//base point wit y offset lower that cloth transform.position

				var floorCol = Physics2D.OverlapPoint(colliderBasePoint, LayerMask.GetMask("L_FREEZE"));

				// A Collider2D converts to bool as not null, so the body stays kinematic only when
				// a freeze-layer collider is found.
				rgd.isKinematic = floorCol;


				pc.onFreezeLayer = floorCol;
				
				pc.SetSpritesSortingOrders();
				
				current_outfit.transform.localScale = new Vector3(1,1,1);
			} else {
				int Support = UnityEngine.Random.Range(0, SnapToSupport.supports.Count);
				while (SnapToSupport.supports[Support].start_order < 100) {
					Support = UnityEngine.Random.Range(0, SnapToSupport.supports.Count);
				}
				Vector3 start = SnapToSupport.supports[Support].start.position;
				Vector3 end = SnapToSupport.supports[Support].end.position;
				float val = UnityEngine.Random.Range(0f, 1f);
				Rigidbody2D rgd = current_outfit.GetComponent<Rigidbody2D>();
				rgd.isKinematic = true;
				current_outfit.transform.parent = null;
				current_outfit.transform.position = Vector3.Lerp(start, end, val);
				current_outfit.GetComponent<SnapToSupport>().OnMouseUpHandler();
			}

			yield return null;
		}
		/// <summary>
		/// Only clears the reference. Folding and dropping are left to whoever removed the garment.
		/// </summary>
		public void RemoveOutfit(PickController obj) {
			if (onRemove!=null) {
				onRemove.Invoke();
			}
			current_outfit = null;
		}
	}
}
