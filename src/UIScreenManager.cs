/*
 * At start, shows the child UIScreen whose type matches the configured default and hides every
 * other one.
 */
using UnityEngine;
using Zalmera;

namespace Zalmera
{
    /// <summary>
    /// Ui screen manager.
    /// </summary>
    public class UIScreenManager : MonoBehaviour {

        public UIScreen.Type defaultScreen;

		void Start () {
            ChangeScreenTo (defaultScreen);
		}

        void ChangeScreenTo (UIScreen.Type type) {
			// Passing true includes inactive children, so hidden screens can be shown.
			UIScreen [] screens = GetComponentsInChildren<UIScreen> (true);
			foreach (UIScreen screen in screens) {
				if (screen.type == type)
					screen.Show ();
				else
					screen.Hide ();
			}
		}
    }
}
