/*
 * When a character collides, this collider ignores it from then on and its body turns
 * non-kinematic. Any other picked object is handed to the container.
 */
using UnityEngine;

namespace Zalmera{
	public class CollisionAddContainer : MonoBehaviour {
		public Container con;
		private void OnCollisionEnter2D (Collision2D col) {

			PickController pick = col.gameObject.GetComponent<PickController>();

			if(pick.IsCharacter){
				Physics2D.IgnoreCollision(col.collider,gameObject.GetComponent<Collider2D>());

				pick.RigidbodyObj.isKinematic = false;

			}
			else{
				con.Receive(pick);
			}

		}
	}
}
