/*
 * Fills a ref field with a component from the object, its parents or its children. It returns
 * false when the object is null, leaving the field untouched, or when no component is found.
 */
using UnityEngine;

public static class Help {

	public enum Fill {
		Default,
		Parent,
		Child
	}
	public static bool FillComponent<T>(this GameObject ob, ref T obj, Fill fill = Fill.Default) {
		if (ob == null) {
			return false;
		}
		switch (fill) {
			case Fill.Default:
				obj = ob.GetComponent<T>();
			break;
			case Fill.Parent:
				obj = ob.GetComponentInParent<T>();
				break;
			case Fill.Child:
				obj = ob.GetComponentInChildren<T>();
				break;
		}
		if (obj == null) {
			return false;
		}
		return true;
	}
}
