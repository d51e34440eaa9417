/*
 * Button that promotes another game. On click it launches that game if its Android package is
 * installed. Otherwise it shows a no-connection dialog when offline, and when online it shows a
 * parental-control screen on low-end devices or an interstitial on others.
 * checkPackageAppIsPresent records the matching package name that StartPackage then launches, so
 * the two must run in that order.
 */
using UnityEngine;
using System.Collections;
using Zalmera;
using System;
using TheNextFlow.UnityPlugins;

namespace Zalmera
{
    /// <summary>
    /// Ui button icon cross promo.
    /// </summary>
    public class UIButtonIconCrossPromo : UIButton
    {	
        public games_id GameID;
        public bool IsBanner;
        /// <summary>
        /// OpenByUrlScheme reads this after its wait and leaves it false either way, so the next
        /// attempt starts clean.
        /// </summary>
        bool mIsAppLeft;
        bool isBannerLoaded = false;
        /// <summary>
        /// Set only by checkPackageAppIsPresent on a match, then passed by StartPackage to
        /// getLaunchIntentForPackage.
        /// </summary>
        private string devicePackageId;

        void Start()
        {
            OnClick += HandleClick;
        }

        void OnDestroy()
        {
            OnClick -= HandleClick;
        }

        private void HandleClick()
        {
            if (ParseController.instance == null)
                return;

            // The downloaded banner's game replaces GameID only on a banner button, and only once
            // per download, because the flag is cleared here.
            if(ParseController.instance.BannerDownloaded && IsBanner){
                ParseController.instance.BannerDownloaded = false;
                isBannerLoaded = true;
                GameID = ParseController.instance.BannerGameID;
            }
            OpenGame();
        }

        public void OpenGame()
        {
            launchAppAndroid();   
        }
		
		public void OpenStoreLink ()
		{
			string url = General.GetUrl(GameID);
			// With no URL for the game, the native store page for its app id opens instead.
			if(string.IsNullOrEmpty(url))
			{
				SingletonNativeAppStore<AppstoreHandler>.Instance.openAppInStore(General.GetAppID(GameID));
			} else {
				if(url.Contains("app.appsflyer")) {
					string bannerName = "&af_sub1=";
					if(string.IsNullOrEmpty(InterstitialController.LastImageName)) 
                        bannerName = string.Empty;
                    else 
                        bannerName += InterstitialController.LastImageName;
					if(!IsBanner)
						Application.OpenURL(url + "?pid=" + General.GetBundleID () + "&c=icon" + bannerName);
					else
						Application.OpenURL(url + "?pid=" + General.GetBundleID () + "&c=banner" + bannerName);
				} else
					Application.OpenURL(url);
			}
		}

        /// <summary>
        /// Any pause or resume marks that the app was left, which tells OpenByUrlScheme its launch
        /// worked.
        /// </summary>
        private void OnApplicationPause(bool Pause)
        {
            mIsAppLeft = true;
            if (Pause)
                StopCoroutine("OpenByUrlScheme");
        }

        IEnumerator OpenByUrlScheme()
        {
            Application.OpenURL(GameID.url_scheme + "://");
            yield return new WaitForSeconds(1f);
            // A pause or resume within the second means the scheme opened an app, so nothing more
            // happens. Otherwise the same offline or promotion fallback as launchAppAndroid runs.
            if (mIsAppLeft == true)
                mIsAppLeft = false;
            else
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    MobileNativePopups.OpenAlertDialog("No Internet detected", "wow.. can't find a connection. Please connect to internet", "OK", () =>
                        {
                            Debug.Log("Ok was pressed");
                        });
                    print("Connection is offline");
                }
                else
                {
                    if (General.IsLowEndDevice()){
                        ParentalControl.Instance.ShowParentalControl(this);
                    } else
                    	InterstitialController.instance.ShowInterstitial(this);
                }
            }
        }

        public void launchAppAndroid()
        {
            string appForOpen = General.GetBundle(GameID);

            if (checkPackageAppIsPresent(appForOpen))
            {
                StartPackage();
            }
            else
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    MobileNativePopups.OpenAlertDialog("No Internet detected", "wow.. can't find a connection. Please connect to internet", "OK", () =>
                        {
                            Debug.Log("Ok was pressed");
                        });
                    print("Connection is offline");
                }
                else
                {
                    if (General.IsLowEndDevice()){
						ParentalControl.Instance.ShowParentalControl(this);
					} else
                    	InterstitialController.instance.ShowInterstitial(this);
                }
            }
        }

        /// <summary>
        /// The installed package whose name is the given id is stored for StartPackage.
        /// </summary>
        bool checkPackageAppIsPresent(string package)
        {
            // Walks the whole installed-package list from the current activity's PackageManager,
            // compares each packageName exactly, and stops at the first match.
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject pm = ca.Call<AndroidJavaObject>("getPackageManager");

            AndroidJavaObject installedPackages = pm.Call<AndroidJavaObject>("getInstalledPackages", 0);

            int jLength = installedPackages.Call<int>("size");
            for (int i = 0; i < jLength; i++)
            {
                AndroidJavaObject item = installedPackages.Call<AndroidJavaObject>("get", i);
                string packageName = item.Get<string>("packageName");
                if (packageName == package)
                {
                    devicePackageId = packageName;
                    return true;
                }
            }
            return false;
        }

        void StartPackage()
        {
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

            // Relies on the name stored by a successful checkPackageAppIsPresent; launchAppAndroid
            // calls this only after such a match.
            AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", devicePackageId);
            ca.Call("startActivity", intent);
        }
    }
}
