// Stands in for outside plug-ins the game calls: the Parse SDK namespace, the native alert of
// TheNextFlow's MobileNativePopups, and GoogleAnalyticsV4. They print what they would show or
// send.
using System;
using UnityEngine;

namespace Parse
{
    /// <summary>The Parse SDK's namespace; the scripts use none of its members.</summary>
    internal static class ParseSdk { }
}

namespace TheNextFlow.UnityPlugins
{
    public static class MobileNativePopups
    {
        public static void OpenAlertDialog(string title, string message, string ok, Action onOk) =>
            Debug.Log("Alert: " + title + " - " + message + " [" + ok + "]");
    }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;
    void Awake() { instance = this; }
    public void StartSession() => Debug.Log("Analytics: session start");
    public void LogScreen(string screen) => Debug.Log("Analytics: screen " + screen);
}
