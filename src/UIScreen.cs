/*
 * Shows and hides its GameObject; OnShow runs after activation and OnHide before deactivation, so
 * both listeners see the object active.
 */
using UnityEngine;

namespace Zalmera
{
	public class UIScreen : MonoBehaviour
	{
		public Type type;

		public System.Action OnShow;
		public System.Action OnHide;

		public enum Type
		{
			None,
			Other,
			ParentalControl,
		}

		public void Show()
		{
			gameObject.SetActive(true);

			if (OnShow != null)
				OnShow();
		}

		public void Hide()
		{
			if (OnHide != null)
				OnHide();

			gameObject.SetActive(false);
		}
	}
}
