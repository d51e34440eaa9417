/*
 * Spawns copies of PickController prefabs, either into a target transform or under the pointer,
 * when its own PickController reports a mouse down, on a timed delay, or after a spawned object
 * destroys itself. HandleMouseDown is the shared entry point: it may hide the top visible pile
 * child, checks the spawn limits, spawns through GeneratePrefab or AttacheToMouse, advances the
 * prefab index and raises OnObjSpawn. GeneratePrefab instantiates, parents, sorts and flags the
 * object, and with spawnWhenDistoryed it subscribes HandleOnSelfDestroy so RetrySpawn can refill
 * an empty target. Activate re-shows a hidden pile child after WaitMax seconds.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace Zalmera
{
    [RequireComponent(typeof(PickController))]
    public class ObjectSpawner : MonoBehaviour
    {
        public Action<GameObject> OnObjSpawn;

        public PickController[] prefabToSpawn;

        public bool random;
        public bool infiniteStack;
        public bool spawnWhenDistoryed;
        public bool generateInHand;
        public bool spawnOnlyIfEmpty;
        public float respawnTimer;
        /// <summary>
        /// Spawns left. Each spawn lowers it unless infiniteStack is set, and zero stops spawning
        /// for a finite stack.
        /// </summary>
        public int nrOfSpawns;
        
        public Transform generateInThis;


        public UnityEvent onGenerated;

        private PickController pc;
        private Container c;
        /// <summary>
        /// Index into prefabToSpawn for the next spawn. It cycles through the array in order unless
        /// random overwrites it in GeneratePrefab.
        /// </summary>
        private int objectIndexToGenerated;
        private GameObject spawnedObj;

        //recycling
        public Vector2 WaitToSpawn = new Vector2(0, 0);
        /// <summary>
        /// Earliest Time.time at which a non-hand spawn may happen, set once in Start to now plus a
        /// random offset between WaitToSpawn.x and WaitToSpawn.y.
        /// </summary>
        private float time;
        public bool SpawnOnTime;
        /// <summary>
        /// Seconds Activate waits before re-showing a hidden pile item.
        /// </summary>
        private float WaitMax = 60;
        private Transform pileItem;

        private void Start()
        {
            GameManager.Instance.allObjectSpawners.Add(this);

            objectIndexToGenerated = 0;

            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;


            if (generateInThis == null)
            {
                generateInThis = transform;
            }

            c = generateInThis.GetComponent<Container>();

            // A PickController child that is already in place is adopted as the spawned object, so
            // its destruction also starts a respawn.
            if (generateInThis.childCount > 0 && spawnWhenDistoryed && generateInThis.GetChild(0).GetComponent<PickController>() != null)
            {
                spawnedObj = generateInThis.GetChild(0).gameObject;
                spawnedObj.GetComponent<PickController>().OnSelfDestroy += HandleOnSelfDestroy;
            }

            //recycling
            time = Time.time + Random.Range(WaitToSpawn.x, WaitToSpawn.y);

            if (SpawnOnTime)
            {
                // The first timed spawn comes half a second after the spawn gate time.
                Invoke("HandleMouseDown", time - Time.time + 0.5f);
            }
        }

        IEnumerator Activate()
        {
            yield return new WaitForSeconds(WaitMax);

            // The large starting value lets any real child position win the first comparison.
            float lowestY = 99999;
            
            // Among the hidden pile items the lowest one is re-shown.
            for (int i = 0; i < transform.childCount; i++)
            {
                if (!transform.GetChild(i).gameObject.activeInHierarchy)
                {
                    if (transform.GetChild(i).position.y < lowestY)
                    {
                        pileItem = transform.GetChild(i);
                        lowestY = pileItem.position.y;
                    }
                }
            }

            pileItem.gameObject.SetActive(true);
            // This turns the collider back on after HandleMouseDown switched it off when the pile
            // ran empty.
            GetComponent<BoxCollider2D>().enabled = true;
        }

        public void HandleMouseDown()
        {
            // Cancelling first stops the pending timed call from Start from spawning again after
            // an earlier call.
            CancelInvoke("HandleMouseDown");

            //recycling
            if (infiniteStack && generateInHand && !gameObject.name.Contains("spawner") && !spawnWhenDistoryed)
            {
                // In pile mode the visible child with the greatest y is hidden. For example, with
                // visible children at y 0, 1 and 2, the one at 2 is hidden.
                int countHeap = 0;
                for (int i = 0; i < transform.childCount; i++)
                {
                    if (transform.GetChild(i).gameObject.activeInHierarchy)
                        countHeap++;
                }

                if (countHeap != 0 && transform.childCount != 0)
                {
                    float highestY = -99999;

                    for (int i = 0; i < transform.childCount; i++)
                    {
                        if (transform.GetChild(i).gameObject.activeInHierarchy)
                        {
                            if (transform.GetChild(i).position.y > highestY)
                            {
                                pileItem = transform.GetChild(i);
                                highestY = pileItem.position.y;
                            }
                        }
                    }
                    pileItem.gameObject.SetActive(false);

                    countHeap = 0;
                    for (int i = 0; i < transform.childCount; i++)
                    {
                        if (transform.GetChild(i).gameObject.activeInHierarchy)
                            countHeap++;
                    }
                    // With no visible child left, or at most one child at all, the collider is
                    // switched off so the pile takes no more touches.
                    if (transform.childCount <= 1 || countHeap == 0)
                        GetComponent<BoxCollider2D>().enabled = false;

                    if (nrOfSpawns != 1)
                        StartCoroutine(Activate());
                }
            }

            // Nothing spawns if a finite stack is used up, if a non-hand spawn targets an occupied
            // Container that takes one object, or if spawnOnlyIfEmpty is set and the target
            // already has children.
            if ((nrOfSpawns == 0 && !infiniteStack)||(c != null && !c.AcceptMultipleObj && !c.IsEmpty && !generateInHand)||
                (spawnOnlyIfEmpty && generateInThis.childCount > 0))
            {
                return;
            }

            // A touch before the spawn gate time spawns nothing and uses up no spawn.
            if (generateInHand)
            {
                AttacheToMouse();
            }
            else if (Time.time > time)//recycling
            {
                GeneratePrefab();
            }
            else
            {
                return;
            }

            // Because the zero check comes before this decrement, a starting count of 3 allows
            // exactly three spawns.
            if(!infiniteStack)
                nrOfSpawns--;
            objectIndexToGenerated++;

            // With three prefabs the index runs 0, 1, 2, 0.
            if (objectIndexToGenerated == prefabToSpawn.Length)
            {
                objectIndexToGenerated = 0;
            }

            if (OnObjSpawn != null)
            {
                OnObjSpawn(spawnedObj);
            }
        }

        void HandleOnSelfDestroy()
        {
            // Each destruction schedules a retry after respawnTimer seconds.
            this.Invoke("RetrySpawn", respawnTimer);
        }

        void RetrySpawn()
        {
            // While the target still holds a child, the retry schedules itself again. Once the
            // target is empty, the retry goes through HandleMouseDown and all its limits.
            if (generateInThis.childCount > 0)
            {
                HandleOnSelfDestroy();
            }
            else
            {
                HandleMouseDown();
            }
        }

        IEnumerator waitEnd(PickController pc)
        {
            // MouseDown on the new object waits until the end of the current frame.
            yield return new WaitForEndOfFrame();

            pc.MouseDown();
        }

        void AttacheToMouse()
        {
            GeneratePrefab();

            // The object is placed at the pointer with z set to 0 and made InputManager's TopMost
            // before its delayed MouseDown.
            spawnedObj.transform.position = new Vector3(
                InputManager.Instance.GetMousePosition.x,
                InputManager.Instance.GetMousePosition.y,
                0);

            PickController pc = spawnedObj.GetComponent<PickController>();
            InputManager.Instance.TopMost = pc;

            StartCoroutine(waitEnd(pc));        
        }

        public void GeneratePrefab()
        {
            if (random)
            {
                objectIndexToGenerated = Random.Range(0, prefabToSpawn.Length);
            }

            spawnedObj = Instantiate(prefabToSpawn[objectIndexToGenerated].gameObject, transform.position, transform.rotation);
            
            //sorting
            var spriteRend= transform.GetComponent<SpriteRenderer>();
            // If the spawner has its own SpriteRenderer, its sortingOrder is passed to the new
            // object along with S_PICK.
            if (spriteRend != null)
            {
                spawnedObj.GetComponent<PickController>().SetSortingOrderTo(spriteRend.sortingOrder, "S_PICK");
            }

            if (generateInThis != null)
            {
                spawnedObj.transform.SetParent(generateInThis);
            }
            else
            {
                spawnedObj.transform.SetParent(transform);
            }

            // Setting a zero local position puts the object at the parent's origin, replacing the
            // position it was instantiated at.
            spawnedObj.transform.localPosition = Vector3.zero;

            PickController spawnedPC = spawnedObj.GetComponent<PickController>();
            spawnedPC.generated = true;

            if (spawnWhenDistoryed)
            {
                spawnedPC.OnSelfDestroy += HandleOnSelfDestroy;
            }

            if (onGenerated != null)
            {
                onGenerated.Invoke();
            }

            //recycling
            if (SpawnOnTime)
            {
                // Timed spawns set onFreezeLayer first, so the sorting refresh that follows takes
                // that flag into account.
                spawnedPC.onFreezeLayer = true;
                spawnedPC.SetSpritesSortingOrders();
            }
        }
    }
}
