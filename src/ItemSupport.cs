using UnityEngine;

namespace Zalmera {
	public class ItemSupport : MonoBehaviour {
		public Transform start;
		public int start_order;
		public Transform end;
		public int end_order;
		public bool FlipOnSnap;
		void Awake() {
			// Registers itself so SnapToSupport can find every support.
			SnapToSupport.supports.Add(this);
		}
	}
}
