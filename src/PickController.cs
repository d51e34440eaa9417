/*
 * Lets a 2D scene object be picked up, dragged and dropped. An input source calls MouseDown once,
 * MouseDrag every frame and MouseUp once, and the isDragged flag ignores calls made out of that
 * order. While dragged, the object follows the pointer inside the camera bounds and probes for
 * Containers whose tags are listed in targetContainers; colliders of all other containers are
 * switched off until release. On release it is handed to a matching container, falls under physics
 * or stays frozen, and a tap that barely moved makes BringBack restore what MouseDown saved.
 * Sorting orders come from the viewport height of the surface beneath, and the Action fields
 * announce each stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zalmera
{
    [RequireComponent(typeof(BoxCollider2D))]
    [RequireComponent(typeof(PolygonCollider2D))]
    [RequireComponent(typeof(Rigidbody2D))]
    public class PickController : MonoBehaviour, IPickable
    {
        /// <summary>
        /// Raised on release with the Container under the object, and only when that container's
        /// tag is listed in targetContainers.
        /// </summary>
        public Action<Container> OnMouseUpCollHit;
        public Action<Container> OnMouseDragCollHit;
        /// <summary>
        /// Raised on each drag frame when the probe finds nothing on L_INTERACT, and also when it
        /// does find something but OnMouseDragCollHit has no subscriber.
        /// </summary>
        public Action OnMouseDragNoCollHit;
        public Action OnMouseDown;
        public Action OnMouseUp;
        public Action OnMouseDrag;
        /// <summary>
        /// Raised from OnTriggerStay2D once a released object comes to rest outside any Container.
        /// </summary>
        public Action<Collider2D> OnGround;
        /// <summary>
        /// Raised on collisions with objects tagged "Collider", once per contact rather than once
        /// per drop.
        /// </summary>
        public Action<Collision2D> OnHitGround;
        public Action OnReset;
        public Action OnSelfDestroy;
        public Action<Container> OnWasAccepted; 
        public Action<Container> OnWasRemoved;

        /// <summary>
        /// Sorting orders kept for special cases. FirstBelowError is the highest order Unity
        /// accepts, so such a sprite draws above every other in its layer.
        /// </summary>
        public static class DefaultSortingLayers
        {
            public const int FirstBelowError = 32767;
        }

        /// <summary>
        /// Characters keep their sorting layer while dragged, are re-sorted every drag frame, get
        /// no pickup lift and never play sounds.
        /// </summary>
        public bool IsCharacter = false;
        /// <summary>
        /// When set, a press and release still play sounds and raise events, but the object does
        /// not move, probe containers or change sorting.
        /// </summary>
        public bool disableMove = false;
        public bool SortingOrderOnStart = false;
        public AudioClip PickupSound;
        public AudioClip DropSound;
        /// <summary>
        /// Only when set does MouseUp look for an L_FREEZE collider below the object to decide
        /// whether it stays kinematic.
        /// </summary>
        public bool isParentObject = true;

        /// <summary>
        /// Largest upward lift, in world units, added to the object's height while it is held.
        /// </summary>
        public float pickupOffset = 1;
        public float pickVolume = 1;
        public float dropVolume = 1;

        [Serializable]
        public class TargetContainer
        {
            public TagName tagName;
            /// <summary>
            /// A container with this flag raises OnMouseUpCollHit on release but is not asked to
            /// Receive the object.
            /// </summary>
            public bool onlyDetectHover;
        }

        /// <summary>
        /// An empty list turns off container detection, and NonTaggedContainers then disables the
        /// colliders of every container during a drag.
        /// </summary>
        public List<TargetContainer> targetContainers;


        public SpriteRenderer MainSprite;
        public LayerMask interactLayers;
        public LayerMask ignoredColliders;
        public float HoldingOffset = 0f;

        /// <summary>
        /// Corners of the polygon collider's bounds, used as the sample points in
        /// SetSpritesSortingOrders.
        /// </summary>
        Vector2 boundsMin;
        Vector2 boundsMax;
        RaycastHit2D floor;

        /// <summary>
        /// Object position minus pointer position at the press, so the grabbed point stays under
        /// the pointer instead of snapping to the pivot.
        /// </summary>
        private Vector3 clickOffset;
        private float fingerOffset;
        private int autoLayerOrder;
        /// <summary>
        /// Last L_INTERACT hit found by MouseDrag; MouseUp acts on this value, not on a fresh
        /// probe.
        /// </summary>
        private RaycastHit2D hitTarget;

        public SpriteRenderer[] SpritesObj { get; set; }
        public Rigidbody2D RigidbodyObj { get; set; }
        public PolygonCollider2D PolyColliderObj { get; set; }
        public BoxCollider2D BoxColliderObj { get; set; }

        /// <summary>
        /// When true, the sorting order comes from the object's own bottom edge instead of from the
        /// surface hit below it.
        /// </summary>
        [HideInInspector]
        public bool onFreezeLayer = false;

        /// <summary>
        /// Sprite extents as offsets from the transform: x right, y left, z top, w bottom; set by
        /// CalculateSpritesBound at the press.
        /// </summary>
        private Vector4 spritesBound;
        /// <summary>
        /// Pointer position at the press, compared in MouseUp to detect a tap.
        /// </summary>
        private Vector2 saveStart = Vector2.zero;

        /// <summary>
        /// Armed by MouseUp and cleared by OnTriggerStay2D, so landing is handled once per drop.
        /// </summary>
        [HideInInspector]
        public bool checkTrigger = false;

        /// <summary>
        /// Lowest local y of the polygon's points plus the collider's y offset; it starts at 0, so
        /// only points below 0 lower it.
        /// </summary>
        public float PolyCollBasePoint { get; set; }
        float delayTimeOffset;

        /// <summary>
        /// Cleared at each press so only the first landing trigger or ground collision plays a drop
        /// sound.
        /// </summary>
        bool oneTimeSound;

        public bool IgnoreSounds;
        /// <summary>
        /// Container colliders disabled by NonTaggedContainers(true) and re-enabled by
        /// NonTaggedContainers(false).
        /// </summary>
        List<Collider2D> tempContainers;

        public bool isCloth = false;
        /// <summary>
        /// Position, rotation, container, order and layer captured in MouseDown, and used by
        /// BringBack after a tap.
        /// </summary>
        private Vector2 savedPos;
        private Quaternion savedRotation;
        [HideInInspector]
        public Container savedContainer;
        private int saveorder;
        private string savelayer;

        /// <summary>
        /// Kinematic state at the press, read before MouseDown forces the body kinematic.
        /// </summary>
        private bool wasKinematic = false;

        /// <summary>
        /// Set from outside; the next press moves saveStart 999 units up, so that first release can
        /// never count as a tap.
        /// </summary>
        [HideInInspector]
        public bool generated = false;

        private void Awake()
        {
            // Objects with a ClothSetup are treated as cloth, and OnTriggerStay2D then skips them.
            if (GetComponent<ClothSetup>())
            {
                isCloth = true;
            }

            if (isCloth || IsCharacter) 
                checkTrigger = false;

            if (IsCharacter) 
                IgnoreSounds = true;

            RigidbodyObj = GetComponent<Rigidbody2D>();
            PolyColliderObj = GetComponent<PolygonCollider2D>();
            BoxColliderObj = GetComponent<BoxCollider2D>();
            SpritesObj = GetComponentsInChildren<SpriteRenderer>(true);

            // The body starts kinematic with rotation frozen; gravityScale 12 only takes effect
            // once MouseUp makes it dynamic, and continuous detection keeps a falling object from
            // passing through thin floors.
            RigidbodyObj.isKinematic = true;
            RigidbodyObj.fixedAngle = true;
            RigidbodyObj.gravityScale = 12;
            RigidbodyObj.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

            // The box collider is the trigger that feeds OnTriggerStay2D, while the polygon
            // collider takes the physical collisions.
            BoxColliderObj.isTrigger = true;

            IgnoredColliders();

            if (PolyColliderObj != null)
            {
                // Example: points with y -1.5 and 0.5 and an offset y of 0.2 give -1.5 + 0.2 =
                // -1.3.
                foreach (var point in PolyColliderObj.points)
                {
                    if (point.y < PolyCollBasePoint)
                        PolyCollBasePoint = point.y;
                }

                PolyCollBasePoint += PolyColliderObj.offset.y;
            }

            if (SortingOrderOnStart)
            {
                onFreezeLayer = true;
                SetSpritesSortingOrders();
            }

            // check for solid
            if (!IsCharacter && !this.gameObject.isStatic)
            {
                SpriteRenderer[] ss = gameObject.GetComponentsInChildren<SpriteRenderer>();
                foreach (var s in ss)
                {
                    if (s.sprite != null && s.sprite.name == "solid")
                    {
                        if (!s.gameObject.name.Contains("Decoration"))
                        {
                            if (GameManager.Instance == null)
                            {
                                GameManager.Instance = FindObjectOfType<GameManager>();
                            }

                            s.sprite = GameManager.Instance.solid_dynamic;
                            s.material = GameManager.Instance.mat;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only in the editor, and sets the object to the L_PICK layer whenever it is
        /// selected.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            this.gameObject.layer = LayerMask.NameToLayer("L_PICK");
        }

        /// <summary>
        /// Refreshes the cached sprite list, inactive children included, after children have been
        /// added or removed.
        /// </summary>
        public void ResetSpritesObj()
        {
            SpritesObj = GetComponentsInChildren<SpriteRenderer>(true);
        }

        bool isDragged;

        /// <summary>
        /// Starts a drag: saves everything BringBack may need, detaches the object from its
        /// container and parent, moves non-character sprites to the S_DRAG layer and disables the
        /// colliders of non-target containers.
        /// </summary>
        public void MouseDown()
        {
            if (isDragged) return;
            isDragged = true;

            SpritesObj = this.GetComponentsInChildren<SpriteRenderer>(true);
            // The container is looked up through all ancestors. One marked IgnoreBack is
            // forgotten, and wasKinematic is forced to false, so MouseUp's tap test cannot send
            // the object back to it.
            savedContainer = gameObject.GetComponentInParent<Container>();
            wasKinematic = gameObject.GetComponent<Rigidbody2D>().isKinematic;

            if (savedContainer != null && savedContainer.IgnoreBack)
            {
                savedContainer = null;
                wasKinematic = false;
            }

            oneTimeSound = false;

            // Only a Container that is the direct parent is told to Remove the object before it is
            // unparented.
            if (transform.parent != null && transform.parent.GetComponent<Container>() != null)
            {
                transform.parent.GetComponent<Container>().Remove(this);
            }

            if (!disableMove)
            {

                if (!IsCharacter)
                {
                    // The layer is read before the loop changes every sprite to S_DRAG: from the
                    // first sprite, or from the second when the first's order is 0 (see saveorder).
                    savelayer = SpritesObj[SpritesObj[0].sortingOrder == 0 && SpritesObj.Length > 1 ? 1 : 0].sortingLayerName;
                    foreach (var s in SpritesObj)
                    {
                        s.sortingLayerName = "S_DRAG";
                    }
                }

                // Resetting both timers makes every pick start with no lift.
                fingerOffset = 0f;
                delayTimeOffset = 0f;

                spritesBound = CalculateSpritesBound();

                RigidbodyObj.isKinematic = true;
                // Unparenting lets the object move in world space, free of any container's
                // transform.
                transform.SetParent(null);
                if (IsCharacter)
                {
                    transform.localScale = Vector3.one;
                }

                clickOffset = (Vector2)transform.position - Utilities.MousePosition;
                saveStart = Utilities.MousePosition;

                savedPos = transform.position;
                savedRotation = transform.rotation;

                if (generated)
                {
                    generated = false;
                    saveStart += Vector2.up * 999;
                }
                saveorder = SpritesObj[0].sortingOrder;
                // A first sprite with order 0 is treated as unset, and the second sprite supplies
                // both the order and the layer to restore (a character's layer is read here, the
                // others' above).
                if (saveorder == 0 && SpritesObj.Length > 1)
                {
                    saveorder = SpritesObj[1].sortingOrder;
                    if (IsCharacter)
                        savelayer = SpritesObj[1].sortingLayerName;
                }

                // With non-target container colliders off, the L_INTERACT probe in MouseDrag can
                // only find containers this object may enter.
                NonTaggedContainers(true);
            }

            // A custom PickupSound is played by name; otherwise non-cloth objects fall back to a
            // shared pickup sound.
            if (!IgnoreSounds)
            {
                if (PickupSound != null)
                {
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, PickupSound.name, pickVolume);
                }
                else if(!isCloth)
                {
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, "General Pickup Sound 1", pickVolume);
                }
            }

            if (OnMouseDown != null)
                OnMouseDown();
        }

        public void MouseDrag()
        {
            // Highlights the first active ButtonGoToScene within 1 world unit of the pointer,
            // measured at the button's own z.
            foreach (var button in ButtonGoToScene.buttons)
            {
                if (!button.gameObject.activeInHierarchy) { continue; }

                Vector3 inp = InputManager.Instance.GetMousePosition;
                inp.z = button.transform.position.z;
                float dist = Vector3.Distance(button.transform.position, inp);
                if (dist < 1f)
                {
                    button.Over();
                    break;
                }

            }

            // Any drag clears the frozen flag, so MouseUp's L_FREEZE check alone decides it again.
            onFreezeLayer = false;

            if (!disableMove)
            {
                // delayTimeOffset grows 10 per second and reaches 1 after 0.1 s; only then does
                // the lift grow 10 units per second. With pickupOffset 1, the object is fully
                // raised 0.2 s into the drag.
                delayTimeOffset = Mathf.Clamp(delayTimeOffset + Time.deltaTime * 10f, 0f, 1f);

                if (!IsCharacter && delayTimeOffset == 1f)
                    fingerOffset = Mathf.Clamp(fingerOffset + Time.deltaTime * 10f, 0f, pickupOffset);

                Vector2 pos = Utilities.MousePosition;

                MoveObject(pos.x, pos.y);
                if (IsCharacter)
                {
                    SetSpritesSortingOrders();
                }

                // The probe is made at the object's position, not at the pointer, so the clamp and
                // lift in MoveObject affect which container is found.
                hitTarget = Utilities.Ray2DCustom(LayerMask.GetMask("L_INTERACT"), transform.position);

                if (targetContainers.Count > 0)
                {
                    if (hitTarget.collider != null && OnMouseDragCollHit != null)
                    {
                        Container container = hitTarget.transform.GetComponent<Container>();
                        if (container != null && DoeasTargetContainersContainThis(container.tag))
                            OnMouseDragCollHit(container);
                    }
                    else
                    {
                        if (OnMouseDragNoCollHit != null)
                        {
                            OnMouseDragNoCollHit();
                        }
                    }
                }
            }

            if (OnMouseDrag != null)
                OnMouseDrag();
            EventsManager.Instance.TriggerCurrentPickedObj(this);
        }

        /// <summary>
        /// Returns the object after a tap, with its trigger box disabled so no landing is detected
        /// on the way. Without a saved container it moves toward savedPos, adding 0.05 to the lerp
        /// factor each frame, and ends on savedPos once the factor reaches 1 (about 20 frames).
        /// With one, the container's Receive places it instead.
        /// </summary>
        private IEnumerator BringBack()
        {
            Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D>();
            BoxCollider2D coll = gameObject.GetComponent<BoxCollider2D>();
            bool collenabled = coll.enabled;
            coll.enabled = false;
            rb.isKinematic = true;
            float x = 0f;

            if (savedContainer == null)
            {
                while (x < 1)
                {
                    x += 0.05f;
                    transform.position = Vector3.Lerp(transform.position, savedPos, x);
                    yield return null;
                }
            }

            if (!wasKinematic)
            {
                rb.isKinematic = false;
            }

            transform.rotation = savedRotation;
            if (collenabled) coll.enabled = true;
            // Puts back the order and layer saved at the press, undoing the S_DRAG layer.
            SetSortingOrderTo(saveorder, savelayer);
            if (savedContainer != null)
                savedContainer.Receive(this);
            savedContainer = null;
        }

        /// <summary>
        /// Ends a drag: decides whether the release is a tap, settles the physics and sorting,
        /// offers the object to the last container hit and turns the other containers' colliders
        /// back on.
        /// </summary>
        public void MouseUp()
        {
            if (!isDragged) return;
            isDragged = false;

            bool pleaseBack = false;

            // A tap never sends back a cake slice or an object taken from a container tagged Cake.
            bool notCakeRelated = InputManager.Instance.TopMost.GetComponent<CakeSlice>() == null;
            if (savedContainer != null && savedContainer.tag == TagName.Cake)
                notCakeRelated = false;

            // Example: a press at (2, 3) and a release at (2.05, 3.05) are about 0.07 apart, under
            // 0.1, so a movable non-character that was kinematic goes back.
            if (Vector2.Distance(saveStart, Utilities.MousePosition) < 0.1f && !IsCharacter && !disableMove && wasKinematic && notCakeRelated)
            {
                pleaseBack = true;
            }

            if (!disableMove)
            {
                if (isParentObject)
                {
                    // The bottom centre of the polygon's bounds is tested against L_FREEZE: a hit
                    // keeps the body kinematic and uses frozen sorting, while a miss lets it fall
                    // under gravity.
                    Vector2 collPoint = ((Vector2)PolyColliderObj.bounds.center) - new Vector2(0f, PolyColliderObj.bounds.extents.y);
                    Collider2D top = Physics2D.OverlapPoint(collPoint, LayerMask.GetMask("L_FREEZE"));
                    RigidbodyObj.isKinematic = top ? true : false;
                    onFreezeLayer = top ? true : false;
                }

                RigidbodyObj.velocity = Vector2.zero;

                // A returning object is not re-sorted here, because BringBack restores the saved
                // order.
                if (!pleaseBack)
                    SetSpritesSortingOrders();

                if (hitTarget.collider != null && targetContainers.Count > 0)
                {
                    Container container = hitTarget.transform.GetComponent<Container>();

                    if (container != null && DoeasTargetContainersContainThis(container.tag))
                    {
                        if (OnMouseUpCollHit != null)
                        {
                            OnMouseUpCollHit(container);
                        }
                        // Containers flagged onlyDetectHover are notified through OnMouseUpCollHit
                        // but never Receive the object.
                        if (!OnlyDetectHover(container.tag))
                        {
                            container.Receive(this);
                        }
                    }
                }

                // Arms the landing check in OnTriggerStay2D.
                checkTrigger = true;

                NonTaggedContainers(false);
            }

            if (OnMouseUp != null)
            {
                OnMouseUp();
            }

            // Unity cannot start a coroutine on an inactive object, so the return is skipped if a
            // handler has deactivated it.
            if (pleaseBack && gameObject.activeInHierarchy)
            {
                StartCoroutine(BringBack());
            }

            EventsManager.Instance.TriggerCurrentReleasedObj(this);
        }



        /// <summary>
        /// Detects that a released object has settled: the first stay where vertical speed is
        /// exactly 0 and the object is not InputManager's TopMost disarms the check. Inside a
        /// Container it returns early, with no sound and no OnGround.
        /// </summary>
        void OnTriggerStay2D(Collider2D coll)
        {
            if (isCloth) return;

            if (!checkTrigger) return;

            if (RigidbodyObj.velocity.y == 0f && InputManager.Instance.TopMost != this)
            {
                checkTrigger = false;

                if (!oneTimeSound)
                {
                    oneTimeSound = true;
                    if (transform.GetComponentInParent<Container>() != null)
                    {
                        return;
                    }
                    if (!IgnoreSounds)
                    {
                        if (DropSound != null)
                        {
                            SoundManager.Instance.Play(SoundManager.SoundType.Effect, DropSound.name, dropVolume);
                        }
                        else
                        {
                            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "drop on floor - generic op1", dropVolume);
                        }
                    }
                }

                if (OnGround != null)
                    OnGround(coll);
            }
        }

        /// <summary>
        /// Characters take their order from an OverriderSortOrder on whatever they hit. Hits on
        /// "Collider"-tagged objects share oneTimeSound with the trigger path, so only one drop
        /// sound plays per pick.
        /// </summary>
        void OnCollisionEnter2D(Collision2D coll)
        {
            if (IsCharacter)
            {
                OverriderSortOrder over = coll.gameObject.GetComponent<OverriderSortOrder>();
                if (over != null)
                {
                    SetSortingOrderTo(over.sortOrder, "S_PICK");
                }
            }

            if (coll.gameObject.tag == "Collider")
            {
                if (!oneTimeSound)
                {
                    oneTimeSound = true;
                    if (!IgnoreSounds)
                    {
                        if (DropSound != null)
                        {
                            SoundManager.Instance.Play(SoundManager.SoundType.Effect, DropSound.name, dropVolume);
                        }
                        else
                        {
                            SoundManager.Instance.Play(SoundManager.SoundType.Effect, "drop on floor - generic op1", dropVolume);
                        }
                    }
                }

                if (OnHitGround != null)
                    OnHitGround(coll);
            }
        }

        /// <summary>
        /// Passes the container on to OnWasAccepted subscribers, and does nothing if there are
        /// none.
        /// </summary>
        public void TriggerWasAccepted(Container container)
        {
            if (OnWasAccepted != null)
            {
                OnWasAccepted(container);
            }
        }

        public void TriggerWasRemoved(Container container)
        {
            if (OnWasRemoved != null)
            {
                OnWasRemoved(container);
            }
        }

        /// <summary>
        /// Re-enables every Collider2D on this object, but unlike DisablePick it leaves the body's
        /// kinematic state alone.
        /// </summary>
        public void EnablePick()
        {
            Collider2D[] colliders = GetComponents<Collider2D>();
            foreach (var c in colliders)
            {
                c.enabled = true;
            }
        }

        public void DisablePick()
        {
            RigidbodyObj.isKinematic = true;
            Collider2D[] colliders = GetComponents<Collider2D>();
            foreach (var c in colliders)
            {
                c.enabled = false;
            }
        }

        /// <summary>
        /// Raises OnSelfDestroy first, so subscribers still see a live object; Unity's Destroy then
        /// takes effect at the end of the frame.
        /// </summary>
        public void SelfDestroy()
        {
            if (OnSelfDestroy != null)
                OnSelfDestroy();
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Moves cached sprites to S_PICK and gives them one order, where lower on screen means a
        /// higher order, drawn in front. Frozen objects use their own bottom edge. Otherwise both
        /// bound corners probe interactLayers, and both must hit or only the layer changes.
        /// </summary>
        public void SetSpritesSortingOrders()
        {
            if (SpritesObj != null)
            {
                foreach (var spr in SpritesObj)
                {
                    if (spr != null)
                    {
                        spr.sortingLayerName = "S_PICK";
                    }
                }
            }

            if (PolyColliderObj != null)
            {
                boundsMin = PolyColliderObj.bounds.min;
                boundsMax = PolyColliderObj.bounds.max;
            }

            if (onFreezeLayer)
            {
                boundsMin.y -= MenuCanvas.bonusHeight;
                // Example: a bottom edge at viewport y 0.25 gives (1 - 0.25) * 1000 = 750.
                autoLayerOrder = (int)((1 - Camera.main.WorldToViewportPoint(boundsMin).y) * 1000);
                foreach (var spr in SpritesObj)
                {
                    if (spr != null)
                    {
                        spr.sortingOrder = autoLayerOrder;
                    }
                }
                Debug.DrawLine(boundsMin, boundsMin, Color.yellow, 1f);
            }
            else
            {
                RaycastHit2D intMin = Utilities.Ray2DCustomDown(interactLayers, boundsMin);
                RaycastHit2D intMax = Utilities.Ray2DCustomDown(interactLayers, boundsMax);

                if (intMin.collider != null && intMax.collider != null)
                {
                    Transform par = null;
                    OverriderSortOrder overrider1 = intMin.collider.GetComponent<OverriderSortOrder>();
                    OverriderSortOrder overrider2 = intMax.collider.GetComponent<OverriderSortOrder>();
                    // An OverriderSortOrder on either surface replaces the computed order, and the
                    // one under boundsMin is checked first.
                    if (overrider1 != null || overrider2 != null)
                    {
                        if (overrider1 != null)
                        {
                            autoLayerOrder = overrider1.sortOrder;
                            par = intMin.transform;
                        }
                        else if (overrider2 != null)
                        {
                            autoLayerOrder = overrider2.sortOrder;
                            par = intMax.transform;
                        }
                    }
                    else
                    {
                        Vector2 minPoint = intMin.point;
                        Vector2 maxPoint = intMax.point;
                        minPoint.y -= MenuCanvas.bonusHeight;
                        maxPoint.y -= MenuCanvas.bonusHeight;
                        int auto1 = (int)((1 - Camera.main.WorldToViewportPoint(minPoint).y) * 1000);
                        int auto2 = (int)((1 - Camera.main.WorldToViewportPoint(maxPoint).y) * 1000);
                        // The smaller order belongs to the higher surface. Example: hits at
                        // viewport y 0.3 and 0.4 give 700 and 600, so 600 wins and the surface
                        // under boundsMax becomes the parent.
                        if (auto1 < auto2)
                        {
                            autoLayerOrder = auto1;
                            par = intMin.transform;
                        }
                        else
                        {
                            autoLayerOrder = auto2;
                            par = intMax.transform;
                        }
                    }

                    // Unlike the frozen branch, this one sets only active child sprites.
                    foreach (var spr in GetComponentsInChildren<SpriteRenderer>())
                    {
                        spr.sortingOrder = autoLayerOrder;
                    }

                    transform.SetParent(par);

                    // Every child of the new parent, siblings included, gets z = -order - index *
                    // 0.1; with order 600, child 2 gets z -600.2.
                    for (int i = 0; i < par.childCount; i++)
                    {
                        // set childrens z's
                        par.GetChild(i).position = new Vector3(par.GetChild(i).position.x, par.GetChild(i).position.y, -autoLayerOrder - i * 0.1f);
                    }

                    Debug.DrawLine(boundsMin, intMin.point, Color.yellow, 1f);
                    Debug.DrawLine(boundsMax, intMax.point, Color.yellow, 1f);
                }
            }
        }

        public void RecalculateBounds()
        {
            spritesBound = CalculateSpritesBound();
        }

        /// <summary>
        /// Applies the order and layer to active child sprites; a SortingNr of -1 keeps each
        /// sprite's order and changes only its layer.
        /// </summary>
        public void SetSortingOrderTo(int SortingNr, string sortingLayer = "S_PICK")
        {
            SpriteRenderer[] childSprites = GetComponentsInChildren<SpriteRenderer>();
            foreach (var child in childSprites)
            {
                if (SortingNr != -1)
                {
                    child.sortingOrder = SortingNr;
                }
                child.sortingLayerName = sortingLayer;
            }

        }

        /// <summary>
        /// Clamps a target pivot so the sprites stay inside the camera. Example: sprites spanning
        /// pivot-2 to pivot+3 on x, with camera edges at -10 and 10, limit x to [-8, 7].
        /// Non-characters also stay above a bottom band of MenuCanvas.bonusHeight.
        /// </summary>
        Vector3 MoveBetweenBounds(float moveX, float moveY)
        {
            float bottomBand = 0f;
            if (!IsCharacter)
            {
                bottomBand = MenuCanvas.bonusHeight;
            }
            return new Vector3(Mathf.Clamp(moveX
                , Camera2D.Instance.TopLeft.x - spritesBound.y
                , Camera2D.Instance.TopRight.x - spritesBound.x)
                ,
                Mathf.Clamp(moveY
                , Camera2D.Instance.BottomLeft.y + bottomBand - spritesBound.w
                , Camera2D.Instance.TopLeft.y - spritesBound.z)
                , 0f);
        }

        /// <summary>
        /// Re-applies the ignore list each time the object is enabled, so it reflects the colliders
        /// active at that moment.
        /// </summary>
        private void OnEnable()
        {
            IgnoredColliders();
        }

        /// <summary>
        /// Every active object tagged "Collider" on a layer selected in ignoredColliders (from
        /// layer 8 upward) stops colliding with this polygon collider. Example: bit 1 &lt;&lt; 10
        /// is set, so log2 gives layer 10.
        /// </summary>
        public void IgnoredColliders()
        {
            List<int> vals = new List<int>();

            List<Collider2D> ignore = new List<Collider2D>();

            for (int i = 8; i < 32; i++)
            {
                int val = 1 << i;
                int maskedValue = ignoredColliders.value & val;
                if (maskedValue == val)
                    vals.Add((int)Math.Log(val, 2));
            }

            foreach (var i in vals)
            {
                foreach (var g in GameObject.FindGameObjectsWithTag("Collider"))
                {
                    if (g.gameObject.layer == i)
                    {
                        if (g.gameObject.activeSelf)
                        {
                            ignore.Add(g.gameObject.GetComponent<Collider2D>());
                        }
                    }
                }
            }

            foreach (var l in ignore)
            {
                Physics2D.IgnoreCollision(PolyColliderObj, l, true);
            }
        }

        /// <summary>
        /// Starts from sentinels of ±99999 so the first sprite replaces every component. Example:
        /// with the pivot at (0, 0) and active sprites covering x -2..3 and y -1..4, it returns (3,
        /// -2, 4, -1).
        /// </summary>
        public Vector4 CalculateSpritesBound()
        {
            Vector4 bound = new Vector4(-99999, -99999, 99999, 99999);
            SpriteRenderer[] childSprites = GetComponentsInChildren<SpriteRenderer>();
            foreach (var child in childSprites)
            {
                if (child.bounds.max.x > bound.x)
                {
                    bound = new Vector4(child.bounds.max.x, bound.y, bound.z, bound.w);
                }
                if (child.bounds.max.y > bound.y)
                {
                    bound = new Vector4(bound.x, child.bounds.max.y, bound.z, bound.w);
                }
                if (child.bounds.min.x < bound.z)
                {
                    bound = new Vector4(bound.x, bound.y, child.bounds.min.x, bound.w);
                }
                if (child.bounds.min.y < bound.w)
                {
                    bound = new Vector4(bound.x, bound.y, bound.z, child.bounds.min.y);
                }
            }
            float minDistY = bound.y - transform.position.y;
            float maxDistY = bound.w - transform.position.y;
            float minDistX = bound.x - transform.position.x;
            float maxDistX = bound.z - transform.position.x;
            return new Vector4(minDistX, maxDistX, minDistY, maxDistY);
        }

        void SetCollidersState(bool state)
        {
            if (BoxColliderObj != null)
            {
                BoxColliderObj.enabled = state;
            }

            if (PolyColliderObj != null)
            {
                PolyColliderObj.enabled = state;
            }
        }

        /// <summary>
        /// Adds the grab offset and the lift, clamps the result, scales y by 0.99 and keeps the
        /// current z. Example: a clamped y of 5 becomes 4.95.
        /// </summary>
        void MoveObject(float moveX, float moveY)
        {
            moveX += clickOffset.x;
            moveY += clickOffset.y + fingerOffset;

            Vector3 moveTo = MoveBetweenBounds(moveX, moveY);

            transform.position = new Vector3(moveTo.x, moveTo.y * 0.99f, transform.position.z);
        }

        /// <summary>
        /// Passing true records and disables the enabled box and polygon colliders of non-target
        /// containers. Passing false re-enables those recorded, skipping any destroyed since.
        /// </summary>
        public void NonTaggedContainers(bool show)
        {
            if (show)
            {
                tempContainers = new List<Collider2D>();
                foreach (Container c in GameManager.Instance.allContainers)
                {
                    if (!DoeasTargetContainersContainThis(c.tag))
                    {
                        if (c.box != null && c.box.enabled)
                        {
                            tempContainers.Add(c.box);
                            c.box.enabled = false;
                        }
                        if (c.poly != null && c.poly.enabled)
                        {
                            tempContainers.Add(c.poly);
                            c.poly.enabled = false;
                        }
                    }
                }
            }
            else if (tempContainers != null)
            {
                foreach (var c in tempContainers)
                {
                    if (c != null)
                    {
                        c.enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// A linear search of targetContainers, false when the list is empty.
        /// </summary>
        bool DoeasTargetContainersContainThis(TagName tagName)
        {
            foreach (var container in targetContainers)
            {
                if (container.tagName == tagName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True if any entry with this tag has onlyDetectHover set, even when other entries share
        /// the tag.
        /// </summary>
        bool OnlyDetectHover(TagName tagName)
        {
            foreach (var container in targetContainers)
            {
                if (container.tagName == tagName)
                    if (container.onlyDetectHover == true)
                        return true;
            }
            return false;
        }
    }
}
