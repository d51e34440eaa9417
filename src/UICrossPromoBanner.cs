/*
 * Shows the cross-promo banner only while the main menu is the selected or newly loaded scene. It
 * reacts both to a banner finishing its download and to scene loads. The object starts hidden and
 * appears only once a banner sprite exists, sized to that sprite's bounds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Zalmera;

namespace Zalmera
{
    /// <summary>
    /// Ui cross promo banner.
    /// </summary>
    public class UICrossPromoBanner : MonoBehaviour {
       
		void Start () {
			// Without ParseController.instance nothing is subscribed, and OnDestroy makes the same
			// check before unsubscribing.
			if (ParseController.instance == null) {
				print ("Parse Instance is NULL!");
				return;
			}
			ParseController.instance.OnDownloadedBanner += HandleDownloadedBanner;
			EventsManager.Instance.OnLoadScene += HandleLoadScene;
			Hide ();
		}

		void OnDestroy () {
			if (ParseController.instance == null) {
				print ("Parse Instance is NULL!");
				return;
			}
			ParseController.instance.OnDownloadedBanner -= HandleDownloadedBanner;
			EventsManager.Instance.OnLoadScene -= HandleLoadScene;
		}

		void HandleDownloadedBanner (UnityEngine.Sprite banner, games_id BannerGameID) {
			if (ScreenManager.Instance.SelectedScene == Scene.Type.MainMenu)
				Show ();
			else
				Hide ();
		}

		void HandleLoadScene (Scene.Type type) {
			if (ParseController.instance == null) {
				print ("Parse Instance is NULL!");
				return;
			}
			if (type == Scene.Type.MainMenu)
				Show ();
			else
				Hide ();
		}

		private void Show () {
			if (ParseController.instance == null) {
				print ("Parse Instance is NULL!");
				return;
			}
			// With no banner yet, Show changes nothing, so the object stays hidden after Start.
			if (ParseController.instance.bannerImage != null) {
				gameObject.SetActive (true);
				GetComponent<Image> ().sprite = ParseController.instance.bannerImage;
				GetComponent<RectTransform> ().sizeDelta = ParseController.instance.bannerImage.bounds.size;
			}
		}

		private void Hide () {
			gameObject.SetActive (false);
		}
	}
}
