/*
 * Placing a disk stops the party scene's music, starts the disk's looping clip, and tilts and
 * stretches its sprite. Stop hands the music back to the scene, and clicking the disk resets the
 * sprite.
 */
using UnityEngine;

namespace Zalmera{
	public class Disk : MonoBehaviour {
		public DiscoBall.Songs song;
		public SpriteRenderer ren;
		private AudioController con;
		public AudioClip clip;
		private PickController pc;
		public void PlaceInSocket(){

			if(ScreenManager.Instance.GetScene(Scene.Type.Party).controller.IsPlaying)
				ScreenManager.Instance.GetScene(Scene.Type.Party).controller.Stop();

			con.Play();

			ren.transform.localRotation = Quaternion.Euler(-64.72f,22.2f,0f);

			ren.transform.localScale = new Vector3(1.27f,1f,1f);
		}
		public void Stop(){

			if(!ScreenManager.Instance.GetScene(Scene.Type.Party).controller.IsPlaying)
				ScreenManager.Instance.GetScene(Scene.Type.Party).controller.Play();
			
			con.Stop();
		}
		private void Down(){
			ren.transform.localRotation = Quaternion.identity;
			ren.transform.localScale = new Vector3(1f,1f,1f);
		}
		private void Start(){
			Help.FillComponent<PickController>(gameObject,ref pc,Help.Fill.Default);
			pc.OnMouseDown+=Down;

			// con is created here, so PlaceInSocket and Stop rely on Start having run first.
			con = SoundManager.Instance.Init(SoundManager.SoundType.Music,clip.name,1f,true,transform,true);
		}
	}
}
