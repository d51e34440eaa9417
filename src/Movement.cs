/*
 * Moves a transform along a straight line. The start and end are captured at construction or by
 * Start, and Move places the transform by a factor that Lerp clamps to 0–1.
 */
using UnityEngine;

public class Movement {//on transform move animation
	
	public Transform obj;
	Vector3 start;
	Vector3 end;
	public Movement(Vector3 offset, GameObject o) {

		obj = o.transform;
		start = obj.position;
		end = start + offset;

	}
	public void Start(Vector3 offset, GameObject o = null) {
		if (o!=null) {
			obj = o.transform;
		}
		start = obj.position;
		end = start + offset;
		
	}
	public void Move(float factor) {

		obj.position = Vector3.Lerp(start, end, factor);
	}
	public void Rotate(float angle) {

		obj.transform.Rotate(Vector3.forward, angle);
	}
}
