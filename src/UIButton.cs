/*
 * Forwards pointer down and click events to optional listeners, each in a plain form and a form
 * receiving this button's type, with the plain one firing first.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zalmera
{
	public class UIButton : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
	{
		public Type type;

		/// <summary>
		/// Public delegate fields, so assigning with = replaces any listener already set.
		/// </summary>
		public System.Action OnMouseDown;
		public System.Action<Type> OnMouseDownThis;

		public System.Action OnClick;
		public System.Action<Type> OnClickThis;

		public enum Type
		{
			Answer,
			Close,
			TryAgain,
			CrossPromo,
			Other,
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (OnMouseDown != null)
				OnMouseDown();

			if (OnMouseDownThis != null)
				OnMouseDownThis(type);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (OnClick != null)
				OnClick();

			if (OnClickThis != null)
				OnClickThis(type);
		}
	}
}
