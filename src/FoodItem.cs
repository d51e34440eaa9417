/*
 * Lets a draggable food item be eaten in stages while it is held over a container tagged
 * CharMouth. Start hooks the PickController drag and mouse-up events. Staying on the same mouth
 * for one second runs ConsumeElement once, which shrinks the sprite or swaps it to the next stage.
 * After the last stage it either fires the not-destroyed events or hides the sprite and marks the
 * item for destruction on release.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace Zalmera {
	public class FoodItem : MonoBehaviour {
		

		public Action<Container> OnFoodConsumedButNotDestroyed;
		public UnityEvent onNotDestroyed;
		public Action<Container> OnFoodConsumed;
		
		public Transform targetSprite;
		public SpriteRenderer DontEatThis;
		public bool shrink;

		public int stageCount = 2;
		public bool LeaveLast;
		public int currentStage{get;set;}
		public Sprite[] spriteStages;
		
		AudioController a_controler;
		public AudioClip eatSound;
		public bool playSound;

		Container lastColider;
		float shrinkUnit;
		PickController pc;
		bool canBeDestroyed = false;

		void Start () {
			currentStage = 0;
			pc = GetComponent<PickController>();
			pc.OnMouseDragCollHit += HandleOnMouseDragCollHit;
			pc.OnMouseDragNoCollHit += HandleOnMouseDragNoCollHit;
			pc.OnMouseUp += HandleOnMouseUp;


			if(spriteStages.Length > 0){
				stageCount = spriteStages.Length;
			}
			// Example: two stages give 1/4 = 0.25 per bite, three sprite stages give 1/5 = 0.2.
			shrinkUnit = 1f / (stageCount + 2 );

			if(playSound){
			 a_controler = SoundManager.Instance.Init(SoundManager.SoundType.Effect, eatSound.name);
			}
		}
		
		void HandleOnMouseDragCollHit (Container Hit) {
			// Unity's overloaded equality reports a destroyed component as null while its handlers
			// are still subscribed.
			if(this == null){
				return;
			}
			if(!enabled){
				return;
			}
						
			// Repeated hits on the same container do not restart the one-second timer. A new
			// container cancels any pending bite.
			if(lastColider != Hit){
								
				lastColider = Hit;
				
				CancelInvoke("ConsumeElement");
				
				if(Hit.tag == TagName.CharMouth){
					Invoke("ConsumeElement", 1f);
				}
			}
		}
		
		void HandleOnMouseDragNoCollHit () {
			if(this == null){
				return;
			}
			if(!enabled){
				return;
			}
			
			lastColider = null;
			CancelInvoke("ConsumeElement");

			if(playSound && a_controler.IsPlaying){
				a_controler.Stop();
			}
		}
		
		void HandleOnMouseUp () {
			if(this == null){
				return;
			}
			if(!enabled){
				return;
			}
			HandleOnMouseDragNoCollHit();

			if(canBeDestroyed){
				pc.SelfDestroy();
			}

			if(playSound && a_controler.IsPlaying){
				a_controler.Stop();
			}
		}
		
		/// <summary>
		/// Example with stageCount 2 and no LeaveLast: calls at stage 0 and 1 change the food,
		/// stage 2 hides it and sets canBeDestroyed, and later calls return.
		/// </summary>
		public void ConsumeElement(){

			if(currentStage > stageCount){
				return;
			}

			if(currentStage < stageCount){
				if(shrink){
					targetSprite.localScale = new Vector3(targetSprite.localScale.x - shrinkUnit, targetSprite.localScale.y - shrinkUnit, 0);
					if(playSound && !a_controler.IsPlaying){
						a_controler.Play();
					}

				}else{
					targetSprite.GetComponent<SpriteRenderer>().sprite = spriteStages[currentStage];				

					if(currentStage == stageCount -1 && LeaveLast){

						if(OnFoodConsumedButNotDestroyed != null){
							OnFoodConsumedButNotDestroyed(lastColider);
						}			
	
						if(onNotDestroyed != null ){
							onNotDestroyed.Invoke();
						}


						if(playSound && a_controler.IsPlaying){
							// Clearing playSound stops any later bite from starting the sound
							// again.
							playSound = false;
							a_controler.Stop();
						}						
											
					} else {
						if(playSound && !a_controler.IsPlaying){
							a_controler.Play();
						}
					}
				}	

			} else if (DontEatThis != null){

				if(playSound && a_controler.IsPlaying){
					playSound = false;
					a_controler.Stop();
				}						

				if(onNotDestroyed != null ){
					onNotDestroyed.Invoke();
				}	
				if(OnFoodConsumedButNotDestroyed != null){
					OnFoodConsumedButNotDestroyed(lastColider);
				}

			} else if(!LeaveLast) {

				if(playSound && a_controler.IsPlaying){
					playSound = false;
					a_controler.Stop();
				}		

				targetSprite.gameObject.SetActive(false);
				canBeDestroyed = true;
				if(OnFoodConsumed != null){
					OnFoodConsumed(lastColider);
				}
			}
			currentStage++;
			// Clearing lastColider lets the next hit on the same mouth schedule another bite.
			lastColider = null;			
		}
	}
}
