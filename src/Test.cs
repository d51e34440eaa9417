/*
 * Hides this object while a movable object is picked and shows it again on release, subscribing to
 * EventsManager in Start and unsubscribing in OnDestroy. Public methods add or remove one heart,
 * star or IAP unit and save at once. Star and IAP changes also refresh the menu count, and heart
 * changes do not.
 */
using UnityEngine;

namespace Zalmera
{
    public class Test : MonoBehaviour
    {
        void Picked(PickController pc)
        {
            // Picking an object with disableMove set leaves this visible.
            if (!pc.disableMove)
                this.gameObject.SetActive(false);
        }
        void Dropped(PickController pc)
        {
            this.gameObject.SetActive(true);
        }
        void Start()
        {
            EventsManager.Instance.OnCurrentPickedObj += this.Picked;
            EventsManager.Instance.OnCurrentReleasedObj += this.Dropped;
        }

        void OnDestroy()
        {
            EventsManager.Instance.OnCurrentPickedObj -= this.Picked;
            EventsManager.Instance.OnCurrentReleasedObj -= this.Dropped;
        }

        public void AddHeart()
        {
            GameManager.Instance.HeartsCollected += 1;
            SaveManager.Instance.SaveGame();
        }

        public void AddStar()
        {
            GameManager.Instance.StarsColected += 1;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();
        }

        public void AddIap()
        {
            GameManager.Instance.IAPCollected += 1;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();
        }

        public void DecreaseHeart()
        {
            // No floor is applied, so repeated decreases can take a count below zero.
            GameManager.Instance.HeartsCollected -= 1;
            SaveManager.Instance.SaveGame();
        }

        public void DecreaseStar()
        {
            GameManager.Instance.StarsColected -= 1;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();
        }

        public void DecreaseIap()
        {
            GameManager.Instance.IAPCollected -= 1;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();
        }
    }
}
