/*
 * Flashes a group of child sprites and tints the fog at a tempo set by the current song. ChageSong
 * sets the song, and None stops the show. Update adds frame time and calls Switch once the song's
 * interval passes: 0.15 s for Dance, 0.3 for Pop and 0.2 for Rap.
 */
using UnityEngine;

namespace Zalmera{
	public class DiscoBall : MonoBehaviour {
		public enum Songs : byte{
			Dance,
			Pop,
			Rap,
			None
		}
		private Songs current = Songs.None;
		public GameObject ob;
		private SpriteRenderer[] rend; 
		public ParticleSystem fog;
		private float sinceSwitch;
		private void Start(){
			rend = ob.GetComponentsInChildren<SpriteRenderer>();
		}
		public void ChageSong(Songs song){
			current = song;

			// None hides the group and resets the fog to translucent white. sinceSwitch keeps its
			// value.
			if(current == Songs.None){
				ob.SetActive(false);
				fog.startColor = new Color(1f,1f,1f,0.7f);
			}
		}
		private void Switch(){
			// Each call recolors the fog and toggles the group. Showing it enables each sprite on
			// a coin flip and gives it a random color, so a full on-off cycle spans two intervals.
			fog.startColor = new Color( Random.Range(0.5f,1f),Random.Range(0.5f,1f),Random.Range(0.5f,1f) , 0.7f);

			if(ob.activeInHierarchy)
				ob.SetActive(false);
			else{
				foreach(SpriteRenderer ren in rend){
					if(Random.Range(0,2) == 1){
						ren.enabled = true;
						ren.color = new Color(Random.Range(0.2f,1f),Random.Range(0.2f,1f),Random.Range(0.2f,1f));
					}
					else{
						ren.enabled = false;
					}
				}
				ob.SetActive(true);
			}
		}
		void Update () {

			if(current == Songs.None)
				return;

			// With Dance switching every 0.15 s, that is about 400 toggles a minute.
			sinceSwitch+=Time.deltaTime;

			switch(current){
				case Songs.Dance:
					if(sinceSwitch>0.15){
						sinceSwitch = 0f;
						Switch();
					}
					break;
				case Songs.Pop:
					if(sinceSwitch>0.3){
						sinceSwitch = 0f;
						Switch();
					}
					break;
				case Songs.Rap:
					if(sinceSwitch>0.2){
						sinceSwitch = 0f;
						Switch();
					}
					break;

			}

		}
	}
}
