/*
 * Raises onDown as soon as a pointer is pressed on this object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonDown : MonoBehaviour, IPointerDownHandler {


	public UnityEvent onDown;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (onDown != null)
			onDown.Invoke ();
	}
}
