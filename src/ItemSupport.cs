using UnityEngine;

namespace Zalmera {
	public class ItemSupport : MonoBehaviour {
		public Transform start;
		public int start_order;
		public Transform end;
		public int end_order;
		public bool FlipOnSnap;
		/// <summary>
		/// Distance from point to the segment start-end, with the closest point on it.
		/// </summary>
		public float FindDistanceToSegment(Vector3 point, out Vector3 closest) {
			Vector2 a = start.position, b = end.position, p = point;
			Vector2 ab = b - a;
			float t = ab.sqrMagnitude == 0 ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
			closest = a + ab * t;
			closest.z = point.z;
			return Vector2.Distance(p, closest);
		}

		void Awake() {
			// Registers itself so SnapToSupport can find every support.
			SnapToSupport.supports.Add(this);
		}
	}
}
