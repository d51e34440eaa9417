// Stands in for the cross-promotion and ad service the game links against (ParseController with
// Singleton<T>, games_id, General, InterstitialController, AppstoreHandler with
// SingletonNativeAppStore<T>). Nothing is downloaded: it hands out only the games, icons and
// banner its caller gave it, and the ad and store print what they would show.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instanceValue;
        public static T instance
        {
            get
            {
                if (instanceValue == null) instanceValue = FindObjectOfType<T>();
                return instanceValue;
            }
        }
    }

    public class SingletonNativeAppStore<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T Instance => Singleton<T>.instance;
    }

    /// <summary>One promoted game.</summary>
    [Serializable]
    public class games_id
    {
        public int game_id;
        public string bundle;
        public string url;
        public string app_id;
        public string url_scheme;
    }

    public class ParseController : Singleton<ParseController>
    {
        public Action<List<Sprite>, List<games_id>> OnDownloadedIcons;
        public Action<Sprite, games_id> OnDownloadedBanner;
        public bool BannerDownloaded;
        public games_id BannerGameID;
        public Sprite bannerImage;

        /// <summary>What the service holds, set by its caller.</summary>
        public List<games_id> Games = new List<games_id>();
        public List<Sprite> Icons = new List<Sprite>();
        List<Sprite> icons = new List<Sprite>();
        List<games_id> games = new List<games_id>();

        public void ClearForReload() { icons.Clear(); games.Clear(); }

        public void GetCrossMarketingObjects()
        {
            icons.AddRange(Icons);
            games.AddRange(Games);
            OnDownloadedIcons?.Invoke(new List<Sprite>(icons), new List<games_id>(games));
        }

        /// <summary>The banner arrives.</summary>
        public void DownloadBanner(Sprite banner, games_id game)
        {
            bannerImage = banner;
            BannerGameID = game;
            BannerDownloaded = true;
            OnDownloadedBanner?.Invoke(banner, game);
        }
    }

    public static class General
    {
        /// <summary>This game's own bundle id.</summary>
        public static string BundleID = "com.zalmera.game";
        public static string GetUrl(games_id id) => id.url;
        public static string GetAppID(games_id id) => id.app_id;
        public static string GetBundle(games_id id) => id.bundle;
        public static string GetBundleID() => BundleID;
        public static bool IsLowEndDevice() => SystemInfo.systemMemorySize <= 1024;
    }

    public class InterstitialController : MonoBehaviour
    {
        public static InterstitialController instance;
        public static string LastImageName;
        /// <summary>The image of the ad it would show, set by its caller.</summary>
        public string image;

        void Awake() { instance = this; }

        /// <summary>Prints the ad; closing it goes on to the button's store link.</summary>
        public void ShowInterstitial(UIButtonIconCrossPromo button)
        {
            LastImageName = image;
            Debug.Log("Interstitial: " + image);
            button.OpenStoreLink();
        }
    }

    public class AppstoreHandler : MonoBehaviour
    {
        public void openAppInStore(string appId) => Debug.Log("App store page: " + appId);
    }
}
