/*
 * Switches one garment between folded, hanging and worn (standing, sitting, sleeping) looks by
 * activating exactly one of five child objects and changing its colliders to match. Awake hooks
 * the PickController's drag, release, press and ground-hit events. It records the default box
 * collider and the adult sprites and positions, copies the optional child and baby variants, and
 * then destroys those template objects. Clothing calls the worn setups with the wearer so the
 * right size variant is shown, while dragging, releasing and landing call HangedSetup or
 * FoldedSetup. The static isHoldingCloth flag is shared by every garment and is set while one is
 * pressed.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera {
	public class ClothSetup : MonoBehaviour {

		[System.Serializable]
		public class Union {
			public GameObject obj;
			[HideInInspector]
			public SpriteRenderer renderer;
			public Union() {
			}

			public Union(GameObject OB) {
				obj = OB;
			}

			public void Get() {
				obj.FillComponent(ref renderer, Help.Fill.Default);
			}
		}

		[System.Serializable]
		public class SpriteSave {
			public Vector3 sittingPos;
			public Sprite sitting;
			
			public Vector3 standingPos;
			public Sprite standing;
			
			public Vector3 sleepingPos;
			public Sprite sleeping;
		}

		/// <summary>
		/// Wearer types this garment fits, checked by IsCompattible here and by Clothing.Ok. An
		/// empty array fits no one.
		/// </summary>
		public CharController.CharacterType[] compattible_character;

		Container parentContainer;
		/// <summary>
		/// Static, so a single flag covers all garments: true from press until release of any of
		/// them.
		/// </summary>
		public static bool isHoldingCloth;
		
		Union me = new Union();

		[HideInInspector]
		public PickController pc;

		public Union standingObject;
		public Union sittingObject;
		public Union sleepingObject;
		public Union foldedObject;
		public Union hangedObject;
		public float MenuOffset;

		#region int
		/// <summary>
		/// Read by Clothing.SetScale: a MOM wearer scales the garment to 0.93 and a teen wearer to
		/// 0.67.
		/// </summary>
		public float momMultiply = 0.93f;
		public float teenMultiply = 0.67f;
		#endregion

		/// <summary>
		/// Child and Baby are created in Awake and keep null sprites unless their template objects
		/// are assigned. Big is filled from the garment's own pose sprites.
		/// </summary>
		SpriteSave Child;
		SpriteSave Big = new SpriteSave();
		SpriteSave Baby;
		/// <summary>
		/// Templates that are read once in Awake and then destroyed.
		/// </summary>
		public GameObject ChildStanding;
		public GameObject ChildSleeping;
		public GameObject ChildSitting;
		public GameObject BabyStanding;
		public GameObject BabySleeping;

		SpriteRenderer ren;

		#region (Static)
		public static GameObject bigobj;
		public static GameObject mediumobj;
		public static GameObject smallobj;

		#endregion

		[HideInInspector]
		public Vector2 defSize;
		[HideInInspector]
		public Vector2 defOffset;
		[HideInInspector]
		public BoxCollider2D foldedbox;
		[HideInInspector]
		public BoxCollider2D currentbox;
		PolygonCollider2D poly;

		[HideInInspector]
		public byte ClothesShowID; //id for ClothesShow values (old code)
		[HideInInspector]
		public ClothesShow InitialShow; //old code


		#region Methods
		/// <summary>
		/// Linear scan of compattible_character that returns on the first match.
		/// </summary>
		public bool IsCompattible(CharController.CharacterType ch) {
			foreach (CharController.CharacterType c in compattible_character) {
				if (c == ch) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Runs on every drag event. Once the hanged object is active the check fails, so the
		/// one-unit lift and the switch to hanging happen only on the first drag of a pickup.
		/// </summary>
		void Drag() {

			//moving cloth manually to someones hand
			if (!hangedObject.obj.activeInHierarchy) {
				transform.position += Vector3.up;
				HangedSetup(-1);

			}
		}
		void Fall(Collision2D col) {
			//when object falls, get it in requested position
			
			if (!foldedObject.obj.activeInHierarchy) {
				
				// Passing -1 keeps the current sorting order, because every setup only writes
				// orders above zero.
				FoldedSetup(-1);


			}


		}

		/// <summary>
		/// Shows the garment standing at sorting order 999 and, with no wearer, keeps its current
		/// sprite. It then freezes the body and adds the garment to the clothes layout under an
		/// anchor chosen by the first matching group. MOM or DAD uses bigobj, while teens and BOY
		/// or GIRL both use mediumobj. A garment fitting none of these is not added.
		/// </summary>
		public void PushToMenu() {
			StandingSetup(999,null);
			pc.RigidbodyObj.isKinematic = true;
			
			if (IsCompattible(CharController.CharacterType.MOM)||IsCompattible(CharController.CharacterType.DAD)) {
				MenuCanvas.Instance.AddItemToLayout(gameObject, MenuLayout.LayoutType.ClothesLayout, false, MenuOffset, bigobj.transform);
			} else if (IsCompattible(CharController.CharacterType.TEENBOY)||IsCompattible(CharController.CharacterType.TEENGIRL)) {
				MenuCanvas.Instance.AddItemToLayout(gameObject, MenuLayout.LayoutType.ClothesLayout, false, MenuOffset, mediumobj.transform);
			} else if (IsCompattible(CharController.CharacterType.BOY)||IsCompattible(CharController.CharacterType.GIRL)) {
				MenuCanvas.Instance.AddItemToLayout(gameObject, MenuLayout.LayoutType.ClothesLayout, false, MenuOffset, mediumobj.transform);
			} 
		}


		void MouseUp() {
			//folding at mouseup if it's not in a slot
			isHoldingCloth = false;
			EventsManager.Instance.TriggerCharacterDragState(false);
			if (!foldedObject.obj.activeInHierarchy) {

				SnapToSupport support = gameObject.GetComponent<SnapToSupport>();
				// A garment whose parent holds Clothing is being worn, and it is left as it is.
				if (gameObject.transform.parent!=null && gameObject.transform.parent.gameObject.GetComponent<Clothing>()!=null) {
					//if slot becomes inactive
				} else {
					// Folds only when there is no SnapToSupport or it did not snap, so a snapped
					// garment keeps the look its support gave it.
					if (support == null || (support!=null && !support.snapped)) {
						FoldedSetup(-1);
						pc.SetSpritesSortingOrders();
					}
				}
			}
			
		}
		/// <summary>
		/// Refreshes sorting one frame later, after Fall has folded the garment on the same hit
		/// event.
		/// </summary>
		IEnumerator wait() {
			yield return null;
			pc.SetSpritesSortingOrders();
		}
		/// <summary>
		/// Subscribed after Fall on the same OnHitGround event. Without a SpriteRenderer on the
		/// root it logs and skips the deferred sorting refresh.
		/// </summary>
		void HitGround(Collision2D col) {
			//if physics thrown it
			if (ren == null) {
				Debug.Log("please attach sprite renderer to cloth");
				return;
			}
			StartCoroutine(wait());
		}
		void MouseDown() {
			// Resetting the scale to 1 undoes the wearer multiplier that Clothing.SetScale
			// applied.
			transform.localScale = new Vector3(1f,1f,1f);
			isHoldingCloth = true;
			EventsManager.Instance.TriggerCharacterDragState(true);
		}
		/// <summary>
		/// The order matters here. Big must be read from the pose renderers before any setup swaps
		/// their sprites, and the Union renderers must be filled before that.
		/// </summary>
		void Awake() {
			//PICK CONTROLLER SETUP
			ren = gameObject.GetComponent<SpriteRenderer>();
			gameObject.FillComponent<PickController>(ref pc);
			pc.OnMouseDrag += Drag;
			pc.OnHitGround += Fall;
			pc.OnMouseUp += MouseUp;
			pc.OnMouseDown += MouseDown;
			pc.OnHitGround += HitGround;
			


			me.obj = gameObject;

			me.Get(); 

			standingObject.Get();
			sittingObject.Get();
			sleepingObject.Get();
			foldedObject.Get();
			hangedObject.Get();
			hangedObject.obj.FillComponent(ref foldedbox);
			gameObject.FillComponent(ref currentbox);
			gameObject.FillComponent(ref poly);

			// Taken from the root box before any hanging resize, so these are the folded
			// dimensions.
			defSize = currentbox.size;
			defOffset = currentbox.offset;

			Big.sitting = sittingObject.renderer.sprite;
			Big.sleeping = sleepingObject.renderer.sprite;
			Big.standing = standingObject.renderer.sprite;

			Big.sittingPos = sittingObject.obj.transform.localPosition;
			Big.sleepingPos = sleepingObject.obj.transform.localPosition;
			Big.standingPos = standingObject.obj.transform.localPosition;

			//ADDITIONAL POSES CHANGE
			Baby = new SpriteSave();
			Child = new SpriteSave();
			// A baby has no sitting template, so its sitting look reuses the standing sprite and
			// position. BabySleeping must be set whenever BabyStanding is.
			if (BabyStanding != null) {
				Baby.standingPos = BabyStanding.transform.localPosition;
				Baby.standing = BabyStanding.GetComponent<SpriteRenderer>().sprite;

				Baby.sittingPos = Baby.standingPos;
				Baby.sitting = Baby.standing;
				
				Baby.sleepingPos = BabySleeping.transform.localPosition;
				Baby.sleeping = BabySleeping.GetComponent<SpriteRenderer>().sprite;
			}


			// The check is keyed on ChildSitting alone, but all three child templates are read, so
			// they must be assigned together.
			if (ChildSitting!=null) {
				Child.standingPos = ChildStanding.transform.localPosition;
				Child.standing = ChildStanding.GetComponent<SpriteRenderer>().sprite;

				Child.sittingPos = ChildSitting.transform.localPosition;
				Child.sitting = ChildSitting.GetComponent<SpriteRenderer>().sprite;

				Child.sleepingPos = ChildSleeping.transform.localPosition;
				Child.sleeping = ChildSleeping.GetComponent<SpriteRenderer>().sprite;
			}

			// The templates are only sources of sprites and positions, and they are removed once
			// those are copied.
			Destroy(BabySleeping);
			Destroy(BabyStanding);
			Destroy(ChildSitting);
			Destroy(ChildSleeping);
			Destroy(ChildStanding);


			MenuLockItem mlock = gameObject.GetComponent<MenuLockItem>();
			if (mlock!=null) {
				mlock.onStateChanged += OnLock;
			}
		}
		void OnLock(bool locked) {
			//reactivate 
			if (!locked) {
				// Unlocking re-enables the PickController's box collider. Locking does not change
				// it here.
				pc.BoxColliderObj.enabled = true;
			}
		}
		/// <summary>
		/// A sound plays only when the garment is outside a Clothing slot. A kinematic body plays
		/// the hanger drop sound and any other plays the generic clothes drop.
		/// </summary>
		public void FoldedSetup(int order) {

			if (GetComponentInParent<Clothing>()==null) {
				if (GetComponent<Rigidbody2D>().isKinematic) {
					SoundManager.Instance.Play(SoundManager.SoundType.Effect,"drop hanger with outfit on floor op3", 1, false,false,true,0,null);
				} else {
					SoundManager.Instance.Play(SoundManager.SoundType.Effect,"drop clothes - generic", 1, false,false,true,0,null);
				}
			}

			// Restores the Awake-time box, undoing HangedSetup's resize, and re-enables both
			// colliders that the worn setups turned off.
			currentbox.size = defSize;
			currentbox.offset = defOffset;
			
			poly.enabled = true;
			currentbox.enabled = true;


			standingObject.obj.SetActive(false);
			sittingObject.obj.SetActive(false);
			sleepingObject.obj.SetActive(false);
			hangedObject.obj.SetActive(false);
			foldedObject.obj.SetActive(true);

			if (order > 0) {
				foldedObject.renderer.sortingOrder = order;
			}
		}
		/// <summary>
		/// With a wearer, the variant is chosen by type: adults and teens get Big, BOY and GIRL get
		/// Child, and babies get Baby. A variant with no standing sprite leaves the current sprite
		/// and position. With a null wearer the look is unchanged. Both colliders are off while the
		/// garment is worn.
		/// </summary>
		public void StandingSetup(int order, CharController contr) {
			if (contr!=null) {
				if (contr.CharType == CharController.CharacterType.MOM || contr.CharType == CharController.CharacterType.DAD 
				    || contr.CharType == CharController.CharacterType.TEENBOY || contr.CharType == CharController.CharacterType.TEENGIRL) {
					//use big clothes
					if (Big.standing != null) {
						standingObject.obj.transform.localPosition = Big.standingPos;
						standingObject.renderer.sprite = Big.standing;
					}
				}
				if (contr.CharType == CharController.CharacterType.BOY || contr.CharType == CharController.CharacterType.GIRL) {//child cloth setup
					if (Child.standing!=null) {
						standingObject.obj.transform.localPosition = Child.standingPos;
						standingObject.renderer.sprite = Child.standing;
					}
				}
				

				if (contr.CharType == CharController.CharacterType.BABYBOY||contr.CharType == CharController.CharacterType.BABAYGIRL) {
					if (Baby.standing!=null) {//baby cloth setup
						// Baby.sittingPos was copied from standingPos in Awake, so this places the
						// standing sprite at its own position.
						standingObject.obj.transform.localPosition = Baby.sittingPos;
						standingObject.renderer.sprite = Baby.standing;
					}
				}
			}

			#region activation
			currentbox.enabled = false;
			poly.enabled = false;

			foldedObject.obj.SetActive(false);
			sittingObject.obj.SetActive(false);
			sleepingObject.obj.SetActive(false);
			hangedObject.obj.SetActive(false);
			standingObject.obj.SetActive(true);

			if (order > 0) {
				standingObject.renderer.sortingOrder = order;
			}
			#endregion
		}
		/// <summary>
		/// Uses the same variant choice and collider handling as StandingSetup, but activates the
		/// sitting object.
		/// </summary>
		public void SittingSetup(int order, CharController contr) {
			if (contr!=null) {
				if (contr.CharType == CharController.CharacterType.MOM || contr.CharType == CharController.CharacterType.DAD 
				    || contr.CharType == CharController.CharacterType.TEENBOY || contr.CharType == CharController.CharacterType.TEENGIRL) {
					//use big clothes
					if (Big.sitting != null) {
						sittingObject.obj.transform.localPosition = Big.sittingPos;
						sittingObject.renderer.sprite = Big.sitting;
					}
				}
				if (contr.CharType == CharController.CharacterType.BOY || contr.CharType == CharController.CharacterType.GIRL) {//child cloth setup
					if (Child.sitting!=null) {
						sittingObject.obj.transform.localPosition = Child.sittingPos;
						sittingObject.renderer.sprite = Child.sitting;
					}
				}
				

				if (contr.CharType == CharController.CharacterType.BABYBOY||contr.CharType == CharController.CharacterType.BABAYGIRL) {
					// Uses Unity's object-to-bool conversion, which is true only for an existing
					// sprite.
					if (Baby.sitting) {//baby cloth setup
						sittingObject.obj.transform.localPosition = Baby.sittingPos;
						sittingObject.renderer.sprite = Baby.sitting;
					}
				}
			}
			#region activation
			currentbox.enabled = false;
			poly.enabled = false;

			foldedObject.obj.SetActive(false);
			sittingObject.obj.SetActive(true);
			sleepingObject.obj.SetActive(false);
			hangedObject.obj.SetActive(false);
			standingObject.obj.SetActive(false);
			if (order > 0) {
				sittingObject.renderer.sortingOrder = order;
			}
			#endregion
		}
		/// <summary>
		/// Uses the same variant choice for the sleeping pose, but unlike the other worn setups it
		/// leaves the box and polygon colliders as they were.
		/// </summary>
		public void SleepingSetup(int order, CharController contr) {
			if (contr!=null) {
				if (contr.CharType == CharController.CharacterType.MOM || contr.CharType == CharController.CharacterType.DAD 
				    || contr.CharType == CharController.CharacterType.TEENBOY || contr.CharType == CharController.CharacterType.TEENGIRL) {
					//use big clothes
					if (Big.sleeping != null) {
						sleepingObject.obj.transform.localPosition = Big.sleepingPos; ;
						sleepingObject.renderer.sprite = Big.sleeping;
					}
				}
				if (contr.CharType == CharController.CharacterType.BOY || contr.CharType == CharController.CharacterType.GIRL) {//child cloth setup
					if (Child.sleeping!= null) {
						sleepingObject.obj.transform.localPosition = Child.sleepingPos;
						sleepingObject.renderer.sprite = Child.sleeping;
					}
				}
				

				if (contr.CharType == CharController.CharacterType.BABYBOY||contr.CharType == CharController.CharacterType.BABAYGIRL) {
					if (Baby.sleeping != null) {//baby cloth setup
						sleepingObject.obj.transform.localPosition = Baby.sleepingPos;
						sleepingObject.renderer.sprite = Baby.sleeping;
					}
				}
			}
			#region activation
			foldedObject.obj.SetActive(false);
			sittingObject.obj.SetActive(false);
			sleepingObject.obj.SetActive(true);
			hangedObject.obj.SetActive(false);
			standingObject.obj.SetActive(false);
			if (order > 0) {
				sleepingObject.renderer.sortingOrder = order;
			}
			#endregion
		}
		/// <summary>
		/// Sizes the root box to the hanged object's box, shifted by that object's local position
		/// so it lines up in the root's space. For example, an offset of (0, 0.5) on a hanged
		/// object at local (0, 1) gives a root offset of (0, 1.5).
		/// </summary>
		public void HangedSetup(int order) {
			poly.enabled = false;
			currentbox.enabled = true;

			


			currentbox.size = foldedbox.size;
			currentbox.offset = foldedbox.offset + new Vector2(foldedbox.transform.localPosition.x, foldedbox.transform.localPosition.y);

			foldedObject.obj.SetActive(false);
			sittingObject.obj.SetActive(false);
			standingObject.obj.SetActive(false);
			hangedObject.obj.SetActive(true);
			sleepingObject.obj.SetActive(false);
			if (order > 0) {
				hangedObject.renderer.sortingOrder = order;
			}
		}
		#endregion Methods
	}
}
