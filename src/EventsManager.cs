/*
 * Holds game-wide Action events in a lazily created shared instance. Each Trigger method invokes
 * its delegate only when at least one handler is subscribed. Replacing Instance through the
 * setter, as GameManager.Reset does, drops every existing subscription at once.
 */
using UnityEngine;
using System;

namespace Zalmera {
	public class EventsManager {

		public Action<PickController> OnCurrentPickedObj;
		public Action<PickController> OnCurrentReleasedObj;
		public Action<Transform> OnRespawnThrowableObj;
		public Action<Scene.Type> OnLoadScene;
		public Action OnShowHeartsMenu;
		public Action<GameObject> OnMoveHeart;
		public Action OnCheckHeartBar;
		public Action OnClickGiftBox;
		public Action<bool> OnCharacterDragState;
		public Action<GameObject> OnItemLockStateChanged;
		static EventsManager _instance;

		/// <summary>
		/// Created on first read, so callers never see null. Code that cached the old instance
		/// keeps its old handlers after a replacement.
		/// </summary>
		public static EventsManager Instance {
			get {
				if(_instance == null){
					_instance = new EventsManager();
				}
					
				return _instance;
			}
			set {
				_instance = value;
			}
		}

		/// <summary>
		/// The null check avoids a NullReferenceException when nothing listens. The same pattern
		/// repeats in each Trigger method below.
		/// </summary>
		public void TriggerCurrentPickedObj(PickController pc){
			if(OnCurrentPickedObj != null){
				OnCurrentPickedObj(pc);
			}
		}

		public void TriggerCurrentReleasedObj(PickController pc){
			if(OnCurrentReleasedObj != null){
				OnCurrentReleasedObj(pc);
			}
		}

		public void TriggerRespawnThrowableObj(Transform obj){
			if(OnRespawnThrowableObj != null){
				OnRespawnThrowableObj(obj);
			}
		}

		public void TriggerLoadScene(Scene.Type scene){
			if(OnLoadScene != null){
				OnLoadScene(scene);
			}
		}

		public void TriggerShowHeartsMenu(){
			if(OnShowHeartsMenu != null){
				OnShowHeartsMenu();
			}
		}

		public void TriggerMoveHeart(GameObject heart){
			if(OnMoveHeart != null){
				OnMoveHeart(heart);
			}
		}

		public void TriggerCheckHeartBar(){
			if(OnCheckHeartBar != null){
				OnCheckHeartBar();
			}
		}

		public void TriggerClickGiftBox(){
			if(OnClickGiftBox != null){
				OnClickGiftBox();
			}
		}

		public void TriggerCharacterDragState(bool state){
			if(OnCharacterDragState != null){
				OnCharacterDragState(state);
			}
		}

		public void TriggerOnItemLockStateChanged(GameObject state){
			if(OnItemLockStateChanged != null){
				OnItemLockStateChanged(state);
			}
		}
	}
}
