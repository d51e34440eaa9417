/*
 * Scene-wide singleton, assigned in Awake, that holds registries of containers, spawners and locks
 * plus progress counters. The counter setters drive the gift bar and the menu star animation. It
 * stores first-launch and reset flags in PlayerPrefs, shows hearts at random 60–120 second
 * intervals, and plays start music only on the main menu. Reset clears static registries and
 * reloads the current scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace Zalmera {
	public class GameManager : MonoBehaviour {
		public static GameManager Instance;
		public bool removeInApp;
		public Sprite solid_dynamic;
		public Sprite solid_boy;
		public Sprite solid_girl;
		public Material mat;
		public AudioClip audioStartMusic;
		public List<Container> allContainers;
		public List<ObjectSpawner> allObjectSpawners;

		public List<MenuLockItem> allLockedItems;
		public List<GameObject> allLocks;

		string KEY_FIRST_LAUNCH   = "FIRST_LAUNCH";
		string KEY_WAS_RESET      = "WAS_RESET";

		AudioController soundAC;
		int CurrentHeart;
		int heartsCollected;
		int starsCollected;
		int iapCollected;
		int currentDay;
		int lastDay;
		int lastRecv;


		/// <summary>
		/// Every assignment refreshes the gift bar, and values of seven or more also start its
		/// animation.
		/// </summary>
		public int HeartsCollected { 
			get {
				return heartsCollected;
			}
			set {
				heartsCollected = value;
				if(heartsCollected >= 7){
					Giftbar.Instance.Animate();
				}
				Giftbar.Instance.UpdateHearts();
			}
		}

		public int StarsColected { 
			get {
				return starsCollected;
			}
			// The animation plays on every assignment. The sound plays only outside the main menu
			// and only when the count grows.
			set {
				int previus = starsCollected;
				starsCollected = value;
				MenuCanvas.Instance.StarsImage.transform.parent.GetComponent<Animator>().Play("StarGain");
				if(ScreenManager.Instance.SelectedScene != Scene.Type.MainMenu && previus < starsCollected){
					SoundManager.Instance.Play(SoundManager.SoundType.Effect, ("star_added_to_menu"));
				}
			}
		}

		public int IAPCollected { 
			get {
				return iapCollected;
			}
			set {
				iapCollected = value;
			}
		}

		public int CurrentDay { 
			get {
				return currentDay;
			}
			set {
				currentDay = value;
			}
		}

		public int LastDay { 
			get {
				return lastDay;
			}
			set {
				lastDay = value;
			}
		}

		public int LastRecivied { 
			get {
				return lastRecv;
			}
			set {
				lastRecv = value;
			}
		}

		/// <summary>
		/// True only at exactly seven.
		/// </summary>
		public bool HeartsBarIsFull{
			get {
				if(HeartsCollected == 7){
					return true;
				} else {
					return false;
				}
			}
		}

		public List<int> UnlockedItemsID {
			set;
			get;
		}

		public bool FirstLaunch {
			get {
				return !PlayerPrefs.HasKey(KEY_FIRST_LAUNCH);
			}
		}

		/// <summary>
		/// Stays true only briefly after a reset reload, because Start deletes the key 0.2 seconds
		/// later.
		/// </summary>
		public bool WasReseted {
			get {
				return PlayerPrefs.HasKey(KEY_WAS_RESET);
			}
		} 

		void Awake(){
			Application.targetFrameRate = 60;
			Instance = this;	
			UnlockedItemsID = new List<int>();
			allContainers = new List<Container>();
			allObjectSpawners = new List<ObjectSpawner>();		
		}

		/// <summary>
		/// Draws random indices until it finds an inactive heart. Each call shows one heart and
		/// schedules the next while fewer than seven have been shown.
		/// </summary>
		public void GenerateHearts(){
			int hertID = Random.Range(0, HeartItem.hearts.Count);
			while(HeartItem.hearts[hertID].gameObject.activeInHierarchy){
				hertID = Random.Range(0, HeartItem.hearts.Count);
			}

			HeartItem.hearts[hertID].ShowHeart();
			CurrentHeart++;
			if(CurrentHeart < 7){
				Invoke("GenerateHearts", Random.Range(60f, 120f));
			}
		}

		/// <summary>
		/// Ignores duplicates, so each item is unlocked once.
		/// </summary>
		public void AddLockedItem (MenuLockItem item)
		{
			if (this.allLockedItems.Contains (item)) {
				return;
			}
			this.allLockedItems.Add (item);
		}

		public void UnlockAllItems ()
		{
			foreach (MenuLockItem item in this.allLockedItems) {
				item.SetLockState (false);
			}
			foreach (GameObject go in this.allLocks) {
				go.SetActive (false);
			}
		}

		// Use this for initialization
		void Start () {
			Invoke("GenerateHearts", Random.Range(60f, 120f));
			

			// Static batching this scene
			SpriteRenderer[] allSRs = FindObjectsOfType<SpriteRenderer>();
			List<GameObject> staticSRs = new List<GameObject>();
			foreach (Renderer renderer in allSRs) {
				if(renderer.gameObject.isStatic){
					staticSRs.Add(renderer.gameObject);
				}
			}
			// Marked-static sprite objects are combined under this object as the batching root.
			StaticBatchingUtility.Combine(staticSRs.ToArray(), transform.gameObject);

			// Sound
			if(audioStartMusic != null){
				soundAC = SoundManager.Instance.Init(SoundManager.SoundType.Music, audioStartMusic.name);
			}
			//Load Scene Cheks
			EventsManager.Instance.OnLoadScene += HandleLoadScene;

			//if was reseted
			if(PlayerPrefs.HasKey(KEY_WAS_RESET)){
				// Keeping the key briefly lets other objects read WasReseted during their own
				// Start.
				Invoke("DeleteResetKey", .2f);
				SoundManager.Instance.Play(SoundManager.SoundType.Effect, ("Remake House v4"));
			}

			if(removeInApp){
				Invoke ("UnlockAllItems", 1f);
			}
		}

		void OnDestroy()
		{
			EventsManager.Instance.OnLoadScene -= HandleLoadScene;
		}

		void HandleLoadScene (Scene.Type scene)
		{
			if(scene == Scene.Type.MainMenu){
				if(!soundAC.IsPlaying){
					soundAC.Play();
				}
			} else {
				if(soundAC.IsPlaying){
					soundAC.Stop();
				}
				// Unsubscribing after the first non-menu scene means later menu loads no longer
				// restart this music.
				EventsManager.Instance.OnLoadScene -= HandleLoadScene;
			}
		}

		void DeleteResetKey(){
			PlayerPrefs.DeleteKey(KEY_WAS_RESET);
		}

		public void SetFirstLaunch(){
			PlayerPrefs.SetInt(KEY_FIRST_LAUNCH, 1);
		}

		/// <summary>
		/// HeartsCollected is cleared through its setter, so the gift bar updates. The static lists
		/// outlive the scene reload and must be emptied before it. The new EventsManager drops
		/// every subscription from the old scene.
		/// </summary>
		public void Reset(){
			HeartsCollected = 0;
			EventsManager.Instance = new EventsManager();
			MenuCanvas.Instance.StarsAmmountChanged = null;
			PlayerPrefs.SetInt(KEY_WAS_RESET, 1);
			ButtonGoToScene.buttons.Clear();
			SnapToSupport.supports.Clear();
			Decoration.renderers.Clear();
			RibbonPlace.ribbons.Clear();
			GiftPlace.Places.Clear();
			HeartItem.hearts.Clear();
			MenuLockItem.ResetToDefault();
			MenuLockItem.lockedItems.Clear();

			Application.LoadLevel(Application.loadedLevelName);
		}

		/// <summary>
		/// Cancels the pending heart schedule and deactivates all hearts already shown.
		/// </summary>
		public void StopGenerateHearts(){
			CancelInvoke("GenerateHearts");
			foreach (HeartItem heartItem in HeartItem.hearts) {
				heartItem.Active = false;
			}
		}
	}
}
