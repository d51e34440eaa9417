using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// The parental gate: MaturityTest's sum question. A store link asked for by a cross-promo
    /// button opens only after a right answer.
    /// </summary>
    public class ParentalControl : MonoBehaviour
    {
        public static ParentalControl Instance;
        UIButtonIconCrossPromo button;

        void Awake()
        {
            Instance = this;
        }

        public void ShowParentalControl()
        {
            ShowParentalControl(null);
        }

        public void ShowParentalControl(UIButtonIconCrossPromo button)
        {
            this.button = button;
            MaturityTest.Instance.TestCompleted = HandleTestCompleted;
            MaturityTest.Instance.BeginTest();
        }

        void HandleTestCompleted(bool passed)
        {
            MaturityTest.Instance.TestCompleted = null;
            print("Parental control passed: " + passed);
            if (passed && button != null)
                button.OpenStoreLink();
            button = null;
        }
    }
}
