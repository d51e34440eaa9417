/*
 * Puts a sprite on this object's SpriteRenderer when a scene of the configured type loads, and
 * clears it for any other type. The texture is read from Resources by name.
 */
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Load background at run time.
    /// </summary>
    public class LoadBackgoundAtRunTime : MonoBehaviour {

        public string assetName;
        public Scene.Type type;
        public Vector2 offset;

        void Start() {
            EventsManager.Instance.OnLoadScene += HandleLoadScene;
        }

        void OnDestroy (){
            EventsManager.Instance.OnLoadScene -= HandleLoadScene;
        }

        private void HandleLoadScene (Scene.Type type) {
			if (this.type == type)
				Load();
			else
				Unload();
		}

        public void Load () {
			Texture2D tex = Resources.Load (assetName) as Texture2D;
			// Offset is the normalized pivot and 100 is pixels per unit, so a 1024-pixel-wide
			// texture spans 10.24 units.
			GetComponent<SpriteRenderer> ().sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), offset, 100);
		}

		public void Unload () {
			GetComponent<SpriteRenderer> ().sprite = null;
			Resources.UnloadUnusedAssets ();
		}
    }
}
