/*
 * Parental-control screen with a question text, answer buttons and a try-again button. It listens
 * to the click-type event of each UIButton beneath it.
 */
using UnityEngine;
using Zalmera;
using UnityEngine.UI;
using System;

namespace Zalmera
{
    /// <summary>
    /// Ui screen parental control.
    /// </summary>
    public class UIScreenParentalControl : UIScreen {
        
        public Text txtQuestion;
        public UIButton[] btnAnswers;
        public UIButton btnTryAgain;

        void Start () {
            // Without an includeInactive argument, only buttons active at Start are subscribed.
            UIButton [] btns = GetComponentsInChildren<UIButton> ();
			foreach (UIButton btn in btns) {
				btn.OnClickThis += HandleClickThis;
			}
		}

		void HandleClickThis (UIButton.Type type) {
			switch (type) {
			case UIButton.Type.Answer:
				break;
			case UIButton.Type.Close:
				break;
			case UIButton.Type.TryAgain:
				break;
			}
		}
    }
}
