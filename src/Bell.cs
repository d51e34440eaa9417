/*
 * Clicking the object through its PickController pulls it down and back up like a rope, while a
 * separate bell object swings for a set time and bell sounds play. Pulled ignores further clicks
 * until RingBell has returned the bell and cleared it.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera{
	public class Bell:MonoBehaviour {
		private PickController pc;
		private bool Pulled;
		public GameObject bell;
		public AudioClip bell_sound;
		public float time;
		private AudioController contr;

		private IEnumerator RingBell(){
			if(bell_sound!=null)
				contr.Play();

			SoundManager.Instance.Play (SoundManager.SoundType.Effect, "ring church bell",1f);

			float endTime=Time.time+time;
			Vector3 start = bell.transform.position;
			Vector3 stopr = bell.transform.position + Vector3.right*0.2f;
			Vector3 stopl = bell.transform.position - Vector3.right*0.2f;
			bool left = false;
			int count = 0;
			// Each frame moves the bell 20% of the remaining distance toward a point 0.2 units
			// right or left. The side flips when count reaches 10, so the first swing lasts 11
			// frames and later swings 10.
			while(endTime>Time.time){

				if(left){
					bell.transform.position = Vector3.Lerp(bell.transform.position,stopl,0.2f);
					if(count==10){
						count = 0;
						left = false;
					}
				}
				else{
					bell.transform.position = Vector3.Lerp(bell.transform.position,stopr,0.2f);
					if(count==10){
						count = 0;
						left = true;
					}
				}

				count++;

				yield return null;
			}
			// i rises by 0.05 a frame, so after about 20 frames the last Lerp gets t of at least 1
			// and puts the bell exactly back at start.
			float i = 0f;
			while(i<1){
				i+=0.05f;
				bell.transform.position = Vector3.Lerp(bell.transform.position,start,i);
				yield return null;
			}
			if(bell_sound!=null)
				contr.Stop();
			Pulled = false;
		}
		private IEnumerator pull(){
			float i = 0f;
			// The target is fixed when each phase starts, and the final step with i at 1 or more
			// lands on it, after about 50 frames.
			Vector3 target = transform.position + Vector3.down*0.6f;
			while(i<1f){
				i+=0.02f;
				transform.position = Vector3.Lerp(transform.position,target,i);
				yield return null;
			}
			yield return new WaitForSeconds(1f);
			i = 0f;
			target = transform.position - Vector3.down*0.6f;
			while(i<1f){
				i+=0.02f;
				transform.position = Vector3.Lerp(transform.position,target,i);
				yield return null;
			}
		}
		private void PickControllerMouseDown(){
			if(!Pulled){
				Pulled = true;
				StartCoroutine(pull());
				StartCoroutine(RingBell());
			}
		}
		private void Start(){
			Help.FillComponent<PickController>(gameObject,ref pc,Help.Fill.Default);
			pc.OnMouseDown += PickControllerMouseDown;
            if(bell_sound!=null)
			contr = SoundManager.Instance.Init (SoundManager.SoundType.Effect,bell_sound.name,1f,true,null);
		}
	}
}
