/*
 * Controls a draggable character in a 2D Unity scene. It keeps eight attachment containers (two
 * hands, glasses, hat, mouth, neck, outfit, accessories) placed for the current stance, reacts to
 * the drag and press events raised by the PickController on the same object, and moves the
 * character into and out of the menu's characters layout. Start caches components, records each
 * container's standing position, subscribes to pointer and container events and, for non-dummy
 * characters, spawns a Visibiliti object whose OnVisibility callback drives VisChanged. Within
 * this class, ChangeStance is where containers move and the main sprite is swapped, so the default
 * positions from Start must exist before it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Zalmera
{
    /// <summary>
    /// - Misc and Animation onverview
    /// This scripts would handle the xtra functions
    /// for the character. Like post processing character visibilities,
    /// Character stances as well as keeping any item tags that are
    /// currently in inventory of the character intact!
    /// 
    /// Possible To deiplay:
    /// Left and right hand items
    /// Glasses Accesories
    /// Clothes
    /// Shoes
    /// </summary>
    public class CharController : MonoBehaviour
    {
        /// <summary>
        /// Set only in Start, for a non-dummy character with a visibilityPrefab; otherwise it stays
        /// null, and ResetVis and the showing branch of VisChanged read it.
        /// </summary>
        [HideInInspector]
        public Visibiliti visibilityObject { get; set; }

        #region Inspector Fileds
        private int charNumber;
        /// <summary>
        /// Passed unchanged to every MenuCanvas call in this class that adds the character to the
        /// characters layout.
        /// </summary>
        public float MenuOffset;
        /// <summary>
        /// When true, Start records no default position for the hands or mouth, subscribes no
        /// press, release or stance-drag handlers and no hand or mouth container events, skips the
        /// first stance refresh and spawns no visibility object.
        /// </summary>
        public bool isDummy;

        /// <summary>
        /// BABYBOY and BABAYGIRL tilt when hovering a hand and keep their container positions when
        /// sitting; MOM is the type whose hands tilt and shift a received character instead of
        /// discarding it.
        /// </summary>
        public enum CharacterType { DAD, MOM, TEENBOY, TEENGIRL, BOY, GIRL, BABYBOY, BABAYGIRL }
        public CharacterType CharType;

        [Header("Stance Options")]
        public StanceTypes CurrentStance;
        /// <summary>
        /// One of these is assigned to the PickController's main sprite each time the stance
        /// changes.
        /// </summary>
        public Sprite Standing, Sitting, Sleeping;
         
        [Header("")]
        public CharContainer LeftHand;
        public CharContainer RightHand;
        public CharContainer Glasess;
        public CharContainer Hat;
        public CharContainer Mouth;
		public CharContainer Neck;
		public CharContainer Outfit;
		public CharContainer Accesories;
        #endregion

        #region Non Inspector Variables
        private Rigidbody2D rigid;
        private BoxCollider2D box;
        public Transform menuPosition;
        public GameObject visibilityPrefab;
        private PickController pc;
        /// <summary>
        /// Position captured when the character is hidden into the menu and restored when it is
        /// shown again; Start seeds it so a show before any hide still has a position.
        /// </summary>
        private Vector3 savedPos;
        /// <summary>
        /// Stance at the moment of hiding, restored on show, because hiding forces STANDING for the
        /// menu view.
        /// </summary>
        private StanceTypes savedStance;
        public Vector3 initialPosition;
        private MenuLockItem lockItem;
        private Clothing clothing;
        private LayerMask mask;
        /// <summary>
        /// Last main-sprite sorting order copied to the hand particles; OnDragg compares against it
        /// so particles are re-sorted only when the order changes.
        /// </summary>
        private int ex;
        /// <summary>
        /// Holds the box collider's enabled state from just before GoToMenu forces it on.
        /// </summary>
        private bool wasEnabled;
        #endregion

        #region Class Container
        /// <summary>
        /// defaultPos is internal, so Unity does not serialize it; it is filled at runtime in Start
        /// from the container's local position in the scene.
        /// </summary>
        [Serializable]
        public class CharContainer
        {
            public Container container;

            /// <summary>
            /// Only x and y of sitOffset are applied; the container keeps its current z.
            /// </summary>
            public Vector3 sitOffset;
            /// <summary>
            /// The whole sleepOffset vector, z included, replaces the container's local position.
            /// </summary>
            public Vector3 sleepOffset;
            internal Vector3 defaultPos;
        }
        #endregion

        #region Enums
        public enum StanceTypes { STANDING, SITTING, SLEEPING }
        #endregion

        /// <summary>
        /// RestoreStack re-enables every collider in this list and then clears it, so a second call
        /// finds nothing to do.
        /// </summary>
        public List<BoxCollider2D> disableStack = new List<BoxCollider2D>();
        /// <summary>
        /// Static, so it is shared by every character; it is true between a press and a release on
        /// any non-dummy character.
        /// </summary>
        public static bool HoldingCharacter = false;
        public void RestoreStack()
        {
            foreach (BoxCollider2D bc in disableStack)
            {
                bc.enabled = true;
            }

            disableStack.Clear();
        }

        #region MonoBehaviour Callbacks
        /// <summary>
        /// Runs once: component lookup, default positions, event wiring, then the first stance and
        /// visibility setup, in that order, since stance changes need the defaults and the
        /// visibility setup needs lockItem.
        /// </summary>
        private void Start()
        {
            savedPos = transform.position;

            #region Components
            Help.FillComponent<Rigidbody2D>(this.gameObject, ref rigid, Help.Fill.Default);
            Help.FillComponent<BoxCollider2D>(this.gameObject, ref box, Help.Fill.Default);
            Help.FillComponent<MenuLockItem>(this.gameObject, ref lockItem, Help.Fill.Default);
            // The Clothing component is taken from the Outfit container's object, not this one, so
            // Outfit.container must be set before Start; ChangeStance notifies it on each stance
            // change.
            Help.FillComponent<Clothing>(this.Outfit.container.gameObject, ref clothing, Help.Fill.Default);
            pc = GetComponent<PickController>();
            // These two run for dummies as well; for non-dummy characters OverContainer is
            // subscribed before HandleOnMouseDragCollHit, so on each hit the rotation is set first
            // and the stance second.
            pc.OnMouseDragCollHit += OverContainer;
            pc.OnMouseDrag += OnDragg;
            #endregion

            #region Containers Default Position
            // The scene layout of each container is taken as its standing pose; switching to
            // STANDING writes these values back.
            if (LeftHand.container != null && !isDummy)
            {
                LeftHand.defaultPos = LeftHand.container.transform.localPosition;
            }

            if (RightHand.container != null && !isDummy)
            {
                RightHand.defaultPos = RightHand.container.transform.localPosition;
            }

            if (Glasess.container != null)
            {
                Glasess.defaultPos = Glasess.container.transform.localPosition;
            }

            if (Hat.container != null)
            {
                Hat.defaultPos = Hat.container.transform.localPosition;
            }

            if (Mouth.container != null && !isDummy)
            {
                Mouth.defaultPos = Mouth.container.transform.localPosition;
            }

            if (Neck.container != null)
            {
                Neck.defaultPos = Neck.container.transform.localPosition;
            }

            if (Outfit.container)
            {
                Outfit.defaultPos = Outfit.container.transform.localPosition;
            }

            if (Accesories.container)
            {
                Accesories.defaultPos = Accesories.container.transform.localPosition;
            }
            #endregion


            #region Event Subscription
            if (!isDummy)
            {
                pc.OnMouseDragCollHit += HandleOnMouseDragCollHit;
            }

            if (!isDummy)
            {
                pc.OnMouseDragNoCollHit += HandleOnMouseDragNoCollHit;
            }

            if (!isDummy)
            {
                pc.OnMouseDown += OnMouseDownHandler;
            }

            if (!isDummy)
            {
                pc.OnMouseUp += OnMouseUpHandler;
            }

            //PARENT CHANGED JUST ADD THEM AS CHILD
            if (!isDummy)
            {
                if (LeftHand.container != null)
                {
                    LeftHand.container.OnReceivedObject += HandleLeftHandRecived;
                    LeftHand.container.OnRemovedObject += HandleLeftHandRemoved;
                }

                if (RightHand.container != null)
                {
                    RightHand.container.OnReceivedObject += HandleRightHandRecived;
                    RightHand.container.OnRemovedObject += HandleRightHandRemoved;
                }
            }

            if (Glasess.container != null)
            {
                Glasess.container.OnReceivedObject += HandleGlasessRecived;
                Glasess.container.OnRemovedObject += HandleGlasessRemoved;
            }

            if (Hat.container != null)
            {
                Hat.container.OnReceivedObject += HandleHatRecived;
                Hat.container.OnRemovedObject += HandleHatRemoved;
            }

            if (!isDummy && Mouth.container != null)
            {
                Mouth.container.OnReceivedObject += HandleMouthRecived;
                Mouth.container.OnRemovedObject += HandleMouthRemoved;
            }

            if (Neck.container != null)
            {
                Neck.container.OnReceivedObject += HandleNeckRecived;
                Neck.container.OnRemovedObject += HandleNeckRemoved;
            }

            if (Outfit.container != null)
            {
                Outfit.container.OnReceivedObject += HandleOutfitRecived;
                Outfit.container.OnRemovedObject += HandleOutfitRemoved;
            }

            if (Accesories.container != null)
            {
                Accesories.container.OnReceivedObject += HandleAccesoriesRecived;
                Accesories.container.OnRemovedObject += HandleAccesoriesRemoved;
            }
            #endregion

            // Chooses the starting stance from the parent the character was placed under in the
            // scene.
            if (!isDummy)
            {
                RefreshStance();
            }

            if (!isDummy && visibilityPrefab != null)
            {
                //dynamically generate visible preview with animations
                visibilityObject = Instantiate(this.visibilityPrefab, transform.position, Quaternion.identity).GetComponent<Visibiliti>();
                // Parented so the preview follows the character until VisChanged hides the
                // character and detaches it.
                visibilityObject.transform.parent = transform;

                visibilityObject.OnVisibility += VisChanged;
                visibilityObject.gameObject.SetActive(true);

                initialPosition = transform.position;

                // Objects named Groom or Bride skip the delayed hide and stay in the scene; every
                // other character is sent to the menu layout by begin.
                if (gameObject.name != "Groom" && gameObject.name != "Bride")
                {
                    this.StartCoroutine(begin());
                }
            }

            //this layer to test for object if object is hovering over object
            //will only need the object if object is at the top hiarachy of row GRoup belongs
            mask = 1 << LayerMask.NameToLayer("GroundColliders");
        }

        /// <summary>
        /// Waits until the end of the second frame, then hides the character into the menu layout
        /// through the same path as a visibility callback.
        /// </summary>
        IEnumerator begin()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            VisChanged(false);
        }

        /// <summary>
        /// Shows the character again, puts the preview back at its local origin and takes the
        /// character out of the menu layout.
        /// </summary>
        public void ResetVis()
        {
            this.gameObject.SetActive(true);
            visibilityObject.transform.parent = this.transform;
            visibilityObject.transform.localPosition = Vector3.zero;
            //remove the item from off layout
            MenuCanvas.Instance.RemoveFromLayout(gameObject, MenuLayout.LayoutType.CharactersLayout);
        }

        /// <summary>
        /// visible true brings a hidden character back from the menu at its saved position and
        /// stance; false stores position and stance, switches to standing and adds the character to
        /// the menu layout.
        /// </summary>
        public void VisChanged(bool visible)
        {
            // Unity's == reports a destroyed component as null, so a call that arrives after this
            // character was destroyed stops here, before any lookup on it.
            if (this == null)
                return;

            var mke = GetComponentInParent<MakeKinematic>();
            // Under a MakeKinematic with SetLayer set, hiding is refused but showing still goes
            // ahead.
            if (mke != null && (mke.SetLayer) && (!visible))
            {
                Debug.Log("vis change: " + visible);
                return;
            }


            var cp = GetComponentInParent<Container>();
            if (cp)
            {
                // A character sitting inside a container tagged Characters, such as another
                // character's hand, ignores changes both ways.
                if (cp.tag == TagName.Characters)
                    return;
            }

            // An inactive character is already hidden, so there is nothing to store.
            if (!gameObject.activeInHierarchy && !visible)
            {
                return;
            }

            // A locked menu item stays in the menu even when the preview reports it visible.
            if (visible && lockItem.IsLocked)
            {
                return;
            }

            if (visible)
            {
                // Only an inactive character is restored; an active one is already in the scene
                // and is left as it is.
                if (!gameObject.activeInHierarchy)
                {
                    if (visibilityObject.transform.parent == null)
                    {
                        gameObject.transform.parent = null;
                    }
                    else
                    {
                        // The character takes over the preview's parent, the place where the
                        // character was when hidden, and the preview moves back under the
                        // character.
                        gameObject.transform.parent = visibilityObject.transform.parent;
                    }

                    visibilityObject.transform.parent = this.transform;

                    gameObject.transform.position = savedPos;
                    // The stance is restored before ResetVis reactivates the object, so the
                    // character reappears already in its saved pose.
                    ChangeStance(savedStance);

                    ResetVis();
                }
            }
            else
            {
                if (transform.parent == null)
                {
                    visibilityObject.transform.parent = null;
                }

                // The preview is moved up to the character's parent so it stays in the scene while
                // the character goes into the menu.
                visibilityObject.transform.parent = transform.parent;
                savedPos = transform.position;
                savedStance = CurrentStance;
                ChangeStance(StanceTypes.STANDING);

                //add it to the correct bounds
                MenuCanvas.Instance.AddItemToLayout(this.gameObject, MenuLayout.LayoutType.CharactersLayout, false, MenuOffset);

            }
        }

        /// <summary>
        /// Runs on each OnMouseDrag from PickController, for dummies too, and uses both hand
        /// containers, so they must be assigned.
        /// </summary>
        private void OnDragg()
        {
            Vector4 bounds = pc.CalculateSpritesBound();

            // bounds.z comes from CalculateSpritesBound; only when the character's y minus this
            // value is negative is the ground check made.
            if (this.transform.position.y - bounds.z < 0f)
            {
                //meaning object is geen the table
                //render layer for use bit masks to hit the table layer
                RaycastHit2D collidHit;
                var tbounds = pc.PolyColliderObj.bounds;
                Vector2 stageOff = transform.position;
                // Bottom-centre of the polygon collider: with center y 1.0 and extents.y 0.4 the
                // ray starts at y 0.6, at the character's own x.
                var middle = (Vector2)tbounds.center - new Vector2(0f, tbounds.extents.y);
                stageOff.y = middle.y;

                LayerMask mask = 1 << LayerMask.NameToLayer("GroundColliders");
                collidHit = Physics2D.Raycast(stageOff, Vector2.down, 100f, mask);

                // With no ground collider within 100 units below, the sprites are sorted into the
                // FirstBelowError slot on the S_OVERUI layer.
                if (collidHit.collider == null)
                {
                    pc.SetSortingOrderTo(PickController.DefaultSortingLayers.FirstBelowError, "S_OVERUI");
                }
            }

            // Particle renderers under both hands are given the main sprite's sorting order
            // whenever that order changes, so held effects stay sorted with the character.
            if (ex != pc.MainSprite.sortingOrder)
            {
                ex = pc.MainSprite.sortingOrder;
                var pcs = LeftHand.container.GetComponentsInChildren<ParticleSystemRenderer>();

                foreach (ParticleSystemRenderer p in pcs)
                {
                    p.sortingOrder = pc.MainSprite.sortingOrder;
                }

                pcs = RightHand.container.GetComponentsInChildren<ParticleSystemRenderer>();
                foreach (ParticleSystemRenderer p in pcs)
                {
                    p.sortingOrder = pc.MainSprite.sortingOrder;
                }
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Sets the dragged character's rotation while it hovers a container; a container belonging
        /// to a character other than MOM leaves the rotation untouched.
        /// </summary>
        private void OverContainer(Container container)
        {
            CharController ch = container.GetComponentInParent<CharController>();
            if (ch != null)
            {
                //when chars are the hands of a parent 
                if (ch.CharType != CharacterType.MOM)
                {
                    //do not test for any other kind of rotation
                    return;
                }
            }


            if (container.tag == TagName.CharHandR || container.tag == TagName.CharHandL)
            {
                // Babies tilt toward the hand: +30 degrees about z over a right hand, -30 over a
                // left one; any other type stays upright.
                if (this.CharType == CharacterType.BABYBOY || this.CharType == CharacterType.BABAYGIRL)
                {
                    if (container.tag == TagName.CharHandR)
                    {
                        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 30f));
                    }
                    else
                    {
                        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -30f));
                    }
                }
                else
                {
                    //for children
                    transform.rotation = Quaternion.Euler(Vector3.zero);
                }
            }
            else
            {
                //for others
                transform.rotation = Quaternion.Euler(Vector3.zero);
            }
        }

        /// <summary>
        /// Not wired to an event here; stores the collider state in wasEnabled, forces the collider
        /// on, and parks the character upright and kinematic at the origin of menuPosition.
        /// </summary>
        public void GoToMenu()
        {
            wasEnabled = box.enabled;
            box.enabled = true;
            this.transform.rotation = Quaternion.identity;
            this.transform.parent = menuPosition;
            this.transform.localPosition = Vector3.zero;
            this.rigid.isKinematic = true;
        }

        /// <summary>
        /// Pressing enlarges the root by 1.5% and its first child by 0.6%; the release handler sets
        /// both back to 1, and the object must have at least one child.
        /// </summary>
        private void OnMouseDownHandler()
        {
            HoldingCharacter = true;
            EventsManager.Instance.TriggerCharacterDragState(true);
            transform.localScale = new Vector3(1.015f, 1.015f, 1f);
            transform.GetChild(0).localScale = new Vector3(1.006f, 1.006f, 1f);

            // Grab character, made for BabyBoys
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "grab character", cliplimit: 0.8f);
        }

        /// <summary>
        /// On release with a menu layout visible, the character either drops into the layout or,
        /// when its bottom has no ground below, is added to the layout; otherwise it stays in the
        /// scene and may play a drop sound.
        /// </summary>
        private void OnMouseUpHandler()
        {
            HoldingCharacter = false;
            EventsManager.Instance.TriggerCharacterDragState(false);
            if (MenuCanvas.Instance.IsAnyLayoutVisible())
            {
                //add it to the correct bounds
                if (MenuCanvas.Instance.AddIfOverUI(this.gameObject, MenuLayout.LayoutType.CharactersLayout, MenuOffset))
                {
                    //the item was added
                    //disable any physics
                    pc.RigidbodyObj.isKinematic = true;
                    // Returning here skips the rest of the handler, including the drop sound, so
                    // the press enlargement is undone first.
                    transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
                    transform.localScale = new Vector3(1f, 1f, 1f);
                    return;
                }
                else
                {
                    //test of item is over object
                    Vector4 bounds = pc.CalculateSpritesBound();

                    // Only a non-kinematic character is checked, using the same bottom-centre
                    // downward raycast as OnDragg.
                    if (this.transform.position.y - bounds.z < 0f && !pc.RigidbodyObj.isKinematic)
                    {
                        RaycastHit2D collidHit;
                        var tbounds = pc.PolyColliderObj.bounds;
                        Vector2 stageOff = transform.position;
                        var middle = (Vector2)tbounds.center - new Vector2(0f, tbounds.extents.y);
                        stageOff.y = middle.y;

                        mask = 1 << LayerMask.NameToLayer("GroundColliders");
                        collidHit = Physics2D.Raycast(stageOff, Vector2.down, 100f, mask);

                        if (collidHit.collider == null)
                        {
                            MenuCanvas.Instance.AddItemToLayout(this.gameObject, MenuLayout.LayoutType.CharactersLayout, true, MenuOffset);
                        }
                    }
                }
            }

            transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
            transform.localScale = new Vector3(1f, 1f, 1f);

            // A kinematic character sounds only when it has no parent or its parent holds no
            // Container; a non-kinematic one sounds unless it is parked at menuPosition.
            if (rigid.isKinematic)
            {
                // Check parent for item types, if not then its a character
                Container parentCon = null;
                if (transform.parent != null)
                {
                    parentCon = transform.parent.GetComponent<Container>();
                }

                if (parentCon == null)
                {
                    // Drop character, made for BabyBoys
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, "General Drop Sound", cliplimit: 0.8f);
                }
            }
            else
            {
                if (transform.parent != menuPosition)
                {
                    // Drop character, made for BabyBoys
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, "General Drop Sound", cliplimit: 0.8f);
                }
            }
        }

        #region Container Events
        /// <summary>
        /// A Holder with something at instantiatePos is swapped out: the held child is detached,
        /// the holder is removed from the hand and unparented at end of frame, and the child is
        /// received into the hand at end of frame, so the hand ends up holding the child.
        /// </summary>
        private void HandleLeftHandRecived(PickController Obj)
        {
            Holder holder = Obj.GetComponent<Holder>();
            if (holder != null && holder.instantiatePos.childCount > 0)
            {
                Transform toAdd = holder.instantiatePos.GetChild(0);
                toAdd.parent = null;
                this.StartCoroutine(waitRem(Obj));
                LeftHand.container.Remove(Obj);

                this.StartCoroutine(waitRcv(LeftHand.container, toAdd.GetComponent<PickController>()));
            }
            else
            {
                // Any object whose name contains Flower is turned a further 25 degrees about z.
                if (Obj.name.Contains("Flower"))
                {
                    Obj.transform.Rotate(0f, 0f, 25f);
                }

                if (Obj.GetComponent<CharController>() != null)
                {
                    // Only MOM keeps a character in her left hand, tilted -30 degrees and moved by
                    // (-0.2, 0.5) in its own local axes; any other type discards it and resets its
                    // sorting and rotation.
                    if (CharType != CharacterType.MOM)
                    {
                        LeftHand.container.Discard(Obj);
                        Obj.onFreezeLayer = false;
                        Obj.SetSpritesSortingOrders();
                        Obj.transform.rotation = Quaternion.identity;
                    }
                    else
                    {
                        Obj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -30f));
                        Obj.transform.Translate(-0.2f, 0.5f, 0f);
                    }
                }
            }
        }

        /// <summary>
        /// An item leaving the hand is set upright in world space, undoing any tilt from receiving.
        /// </summary>
        private void HandleLeftHandRemoved(PickController Obj)
        {
            Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
        }

        /// <summary>
        /// Waits for the end of the frame, then unparents the object and returns its sprites to
        /// normal sorting.
        /// </summary>
        IEnumerator waitRem(PickController p)
        {
            yield return new WaitForEndOfFrame();
            p.transform.parent = null;
            p.onFreezeLayer = false;
            p.SetSpritesSortingOrders();
        }

        /// <summary>
        /// Waits for the end of the frame before handing the object to the container.
        /// </summary>
        IEnumerator waitRcv(Container c, PickController p)
        {
            yield return new WaitForEndOfFrame();
            c.Receive(p);
        }

        /// <summary>
        /// Mirror of the left-hand handler; it also makes the removed holder's rigidbody
        /// non-kinematic so it falls, and a held character is tilted +30 degrees and moved by (0.2,
        /// 0.5).
        /// </summary>
        private void HandleRightHandRecived(PickController Obj)
        {
            Holder holder = Obj.GetComponent<Holder>();
            if (holder != null && holder.instantiatePos.childCount > 0)
            {
                Transform toAdd = holder.instantiatePos.GetChild(0);
                toAdd.parent = null;
                this.StartCoroutine(waitRem(Obj));
                RightHand.container.Remove(Obj);
                Obj.RigidbodyObj.isKinematic = false;
                this.StartCoroutine(waitRcv(RightHand.container, toAdd.GetComponent<PickController>()));
            }
            else
            {
                if (Obj.name.Contains("Flower"))
                {
                    Obj.transform.Rotate(0f, 0f, 25f);
                }

                if (Obj.GetComponent<CharController>() != null)
                {
                    if (CharType != CharacterType.MOM)
                    {
                        RightHand.container.Discard(Obj);
                        Obj.onFreezeLayer = false;
                        Obj.SetSpritesSortingOrders();
                        Obj.transform.rotation = Quaternion.identity;
                    }
                    else
                    {
                        Obj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 30f));
                        Obj.transform.Translate(0.2f, 0.5f, 0f);
                    }
                }
            }
        }

        private void HandleRightHandRemoved(PickController Obj)
        {
            Obj.transform.rotation = Quaternion.Euler(Vector3.zero);
        }

        /// <summary>
        /// Glasses, hat, neck, outfit and accessories items take the container's rotation when
        /// received; on removal, except the outfit, they are set upright in world space.
        /// </summary>
        private void HandleGlasessRecived(PickController Obj)
        {
            Obj.transform.localRotation = Quaternion.identity;
        }

        private void HandleGlasessRemoved(PickController Obj)
        {
            Obj.transform.rotation = Quaternion.identity;
        }

        /// <summary>
        /// Plays the hat sound before aligning the hat to its container.
        /// </summary>
        private void HandleHatRecived(PickController Obj)
        {
            // Put on Hat Sound
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "Put on Hat");

            Obj.transform.localRotation = Quaternion.identity;
        }

        private void HandleHatRemoved(PickController Obj)
        {
            Obj.transform.rotation = Quaternion.identity;
        }

        private void HandleMouthRecived(PickController Obj)
        {

        }

        private void HandleMouthRemoved(PickController Obj)
        {

        }

        private void HandleNeckRecived(PickController Obj)
        {
            Obj.transform.localRotation = Quaternion.identity;
        }

        private void HandleNeckRemoved(PickController Obj)
        {
            Obj.transform.rotation = Quaternion.identity;
        }

        private void HandleOutfitRecived(PickController Obj)
        {
            Obj.transform.localRotation = Quaternion.identity;
        }

        private void HandleOutfitRemoved(PickController Obj)
        {
        }

        private void HandleAccesoriesRecived(PickController Obj)
        {
            Obj.transform.localRotation = Quaternion.identity;
        }

        private void HandleAccesoriesRemoved(PickController Obj)
        {
            Obj.transform.rotation = Quaternion.identity;
        }

        private void HandleCurrentClothesRecived(PickController Obj)
        {
        }

        private void HandleCurrentClothesRemoved(PickController Obj)
        {
            //does not need to handel the case
        }

        #region Strance Related
        /// <summary>
        /// Called from Start for non-dummy characters; reads only the direct parent, so a character
        /// nested deeper under a container is treated by that parent alone.
        /// </summary>
        private void RefreshStance()
        {
            Container parentContainer = null;
            if (transform.parent != null)
            {
                parentContainer = transform.parent.GetComponent<Container>();
            }


            if (parentContainer != null)
            {
                // Sitting needs a SittingArea that takes a single object and holds only this
                // character; any other container leaves the stance as it is, and no container
                // means standing.
                if (parentContainer.tag == TagName.SittingArea && !parentContainer.AcceptMultipleObj &&
                parentContainer.transform.childCount == 1)
                {
                    ChangeStance(StanceTypes.SITTING);
                }
                else if (parentContainer.tag == TagName.SleepingArea)
                {
                    ChangeStance(StanceTypes.SLEEPING);
                }
            }
            else
            {
                ChangeStance(StanceTypes.STANDING);
            }
        }

        private void HandleOnMouseDragCollHit(Container HoveringOver)
        {
            // During a drag, an empty SittingArea seats the character, a SleepingArea lays it down,
            // and an occupied container of another kind makes it stand; an empty container of
            // another kind changes nothing.
            if (HoveringOver.tag == TagName.SittingArea && HoveringOver.transform.childCount == 0)
            {
                ChangeStance(StanceTypes.SITTING);
            }
            else if (HoveringOver.tag == TagName.SleepingArea)
            {
                ChangeStance(StanceTypes.SLEEPING);
            }
            else
            {
                if (HoveringOver.transform.childCount != 0)
                {
                    ChangeStance(StanceTypes.STANDING);
                }
            }
        }

        /// <summary>
        /// With no container under the dragged character it is set upright and standing; the
        /// rotation is written only when z is not already zero.
        /// </summary>
        private void HandleOnMouseDragNoCollHit()
        {
            if (transform.rotation.eulerAngles.z != 0)
            {
                transform.rotation = Quaternion.identity;
            }

            ChangeStance(StanceTypes.STANDING);
        }

        /// <summary>
        /// Containers and sprite change only when the stance differs. Standing restores the
        /// defaults, sitting uses sitOffset x and y keeping each container's z, and sleeping writes
        /// the full sleepOffset. Example: a hat at (0, 1.2, -0.1) with sitOffset (0.1, 0.9, 5) sits
        /// at (0.1, 0.9, -0.1).
        /// </summary>
        public void ChangeStance(StanceTypes ChangeTo)
        {
            if (CurrentStance == ChangeTo)
            {
                return;
            }

            CurrentStance = ChangeTo;
            Sprite toSet = null;

            switch (ChangeTo)
            {
                case StanceTypes.STANDING:

                    LeftHand.container.transform.localPosition = LeftHand.defaultPos;
                    RightHand.container.transform.localPosition = RightHand.defaultPos;
                    Glasess.container.transform.localPosition = Glasess.defaultPos;
                    Hat.container.transform.localPosition = Hat.defaultPos;
                    Mouth.container.transform.localPosition = Mouth.defaultPos;
                    Neck.container.transform.localPosition = Neck.defaultPos;
                    Outfit.container.transform.localPosition = Outfit.defaultPos;
                    Accesories.container.transform.localPosition = Accesories.defaultPos;
                    toSet = Standing;
                    break;

                case StanceTypes.SITTING:
                    // Babies get the Sitting sprite but keep their containers where they are.
                    if (CharType != CharacterType.BABYBOY && CharType != CharacterType.BABAYGIRL)
                    {
                        LeftHand.container.transform.localPosition = new Vector3(LeftHand.sitOffset.x, LeftHand.sitOffset.y, LeftHand.container.transform.localPosition.z);
                        RightHand.container.transform.localPosition = new Vector3(RightHand.sitOffset.x, RightHand.sitOffset.y, RightHand.container.transform.localPosition.z);
                        Glasess.container.transform.localPosition = new Vector3(Glasess.sitOffset.x, Glasess.sitOffset.y, Glasess.container.transform.localPosition.z);
                        Hat.container.transform.localPosition = new Vector3(Hat.sitOffset.x, Hat.sitOffset.y, Hat.container.transform.localPosition.z);
                        Mouth.container.transform.localPosition = new Vector3(Mouth.sitOffset.x, Mouth.sitOffset.y, Mouth.container.transform.localPosition.z);
                        Neck.container.transform.localPosition = new Vector3(Neck.sitOffset.x, Neck.sitOffset.y, Neck.container.transform.localPosition.z);
                        Outfit.container.transform.localPosition = new Vector3(Outfit.sitOffset.x, Outfit.sitOffset.y, Outfit.container.transform.localPosition.z);
                        Accesories.container.transform.localPosition = new Vector3(Accesories.sitOffset.x, Accesories.sitOffset.y, Accesories.container.transform.localPosition.z);
                    }

                    toSet = Sitting;
                    break;

                case StanceTypes.SLEEPING:

                    LeftHand.container.transform.localPosition = LeftHand.sleepOffset;
                    RightHand.container.transform.localPosition = RightHand.sleepOffset;
                    Glasess.container.transform.localPosition = Glasess.sleepOffset;
                    Hat.container.transform.localPosition = Hat.sleepOffset;
                    Mouth.container.transform.localPosition = Mouth.sleepOffset;
                    Neck.container.transform.localPosition = Neck.sleepOffset;
                    Outfit.container.transform.localPosition = Outfit.sleepOffset;
                    Accesories.container.transform.localPosition = Accesories.sleepOffset;
                    toSet = Sleeping;
                    break;
            }

            // After the containers move, the new sprite is set, Clothing is told of the change,
            // and then PickController recalculates its bounds with the new sprite in place.
            pc.MainSprite.sprite = toSet;
            clothing.StanceChanged();
            pc.RecalculateBounds();
        }
        #endregion
        #endregion
        #endregion
    }
}
