using UnityEngine;

namespace Zalmera{
	public class DiscoFloor : MonoBehaviour {
		private DiscoBall.Songs current = DiscoBall.Songs.None;
		public GameObject ob;

		/// <summary>
		/// Mirrors DiscoBall.ChageSong but has no fog. sinceSwitch is not reset here, so leftover
		/// time carries into the next song.
		/// </summary>
		public void ChageSong(DiscoBall.Songs song){
			current = song;

			if(current == DiscoBall.Songs.None){
				ob.SetActive(false);
			}
		}
		private float sinceSwitch;
		private void Switch(){

			if(ob.activeInHierarchy)
				ob.SetActive(false);
			else{
				ob.SetActive(true);

			}
		}
		private void Update () {
			if(current == DiscoBall.Songs.None)
				return;

			sinceSwitch+=Time.deltaTime;

			// These intervals are slightly longer than DiscoBall's (0.16/0.35/0.25 vs
			// 0.15/0.3/0.2), so the floor drifts out of step with the ball.
			switch(current){
				case DiscoBall.Songs.Dance:
					if(sinceSwitch>0.16){
						sinceSwitch = 0f;
						Switch();
					}
					break;
				case DiscoBall.Songs.Pop:
					if(sinceSwitch>0.35){
						sinceSwitch = 0f;
						Switch();
					}
					break;
				case DiscoBall.Songs.Rap:
					if(sinceSwitch>0.25){
						sinceSwitch = 0f;
						Switch();
					}
					break;

			}

		}
	}
}
