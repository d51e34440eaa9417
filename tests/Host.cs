// The host's part for the tests: a fresh player, objects with components, the mouse, frames,
// and the game's log.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zalmera;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test fails if the game logged an exception or error while it ran.</summary>
public abstract class GameTest : IDisposable
{
    public void Dispose() => Xunit.Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
}

public static class Host
{
    public static readonly List<string> Log = new List<string>();

    /// <summary>A fresh player: no objects, empty prefs, the game's registries cleared.</summary>
    public static void Fresh()
    {
        Engine.Reset();
        SceneManager.ClearRegistry();
        PlayerPrefs.FilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "zalmera-test-" + Guid.NewGuid() + ".txt");
        UnityEngine.Random.InitState(7);
        Log.Clear();
        Debug.Sink = Log.Add;
        EventsManager.Instance = new EventsManager();
        ButtonGoToScene.buttons.Clear();
        SnapToSupport.supports.Clear();
        Decoration.renderers.Clear();
        RibbonPlace.ribbons.Clear();
        GiftPlace.Places.Clear();
        HeartItem.hearts.Clear();
        MenuLockItem.lockedItems.Clear();
        MenuCanvas.bonusHeight = 0;
        MenuLayout.LayoutDragged = false;
        AndroidJavaObject.InstalledPackages.Clear();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    /// <summary>A fresh player that loads the example's game scene.</summary>
    public static void StartGame(Action extra = null)
    {
        Fresh();
        SceneManager.Register("Game", () => { GameScene.Build(); extra?.Invoke(); });
        SceneManager.Load(0);
        Wait(0.2f);
    }

    /// <summary>Adds a location to the scene's ScreenManager, as the scene would list it.</summary>
    public static void AddLocation(Zalmera.Scene.Type type, float left, float right)
    {
        var sm = GameObject.Find("Main Camera").GetComponent<ScreenManager>();
        var root = GameObject.Find("World").transform;
        Transform At(string n, float x) => GameScene.Make(type + " " + n, root, new Vector3(x, 7.68f, 0)).transform;
        var location = new Zalmera.Scene { currentScene = type, Left = At("Left", left), Right = At("Right", right), Navigator = At("Navigator", (left + right) / 2) };
        location.sceneClip = Resources.Load<AudioClip>(type + " music");
        sm.Scenes = sm.Scenes.Concat(new[] { location }).ToArray();
    }

    /// <summary>A pickable prop whose press calls method on target, wired as the scene does.</summary>
    public static PickController Switch(string name, Vector3 at, UnityEngine.Object target, string method)
    {
        var pc = GameScene.Prop(name, GameObject.Find("World").transform, at);
        pc.gameObject.AddComponent<Clicked>().onClick.AddPersistentListener(target, method);
        return pc;
    }

    /// <summary>An object showing a blank sprite, named after it unless another is given.</summary>
    public static GameObject Shown(string name, Transform parent, Vector3 at, string sprite = null)
    {
        var go = GameScene.Make(name, parent, at, typeof(SpriteRenderer));
        go.GetComponent<SpriteRenderer>().sprite = GameScene.Sprite(sprite ?? name);
        return go;
    }

    public static void Frames(int n = 1) { for (int i = 0; i < n; i++) Engine.Step(); }
    public static void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>Screen pixel of a world point under the main camera.</summary>
    public static Vector2 Pixel(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    public static Transform World => GameObject.Find("World").transform;

    /// <summary>Presses at from, drags through the points, releases at the last.</summary>
    public static void Drag(Vector3 from, params Vector3[] through)
    {
        PressScreen(Pixel(from));
        foreach (var p in through) PressScreen(Pixel(p));
        ReleaseScreen(Pixel(through.Last()));
    }

    public static void Tap(Vector3 at) { PressScreen(Pixel(at)); ReleaseScreen(Pixel(at)); }

    /// <summary>The game with an added location, the view moved there.</summary>
    public static void StartAt(Zalmera.Scene.Type type, float left, float right, Action extra)
    {
        StartGame(() => { AddLocation(type, left, right); extra(); });
        ScreenManager.Instance.GoToScene(type);
        Frames();
    }

    public static void PressScreen(Vector2 pixel) { Input.SetMouse(pixel, true); Frames(); }
    public static void ReleaseScreen(Vector2 pixel) { Input.SetMouse(pixel, false); Frames(); }

    /// <summary>A UI click at a screen pixel through the EventSystem.</summary>
    public static void Click(Vector2 pixel) { PressScreen(pixel); ReleaseScreen(pixel); }

    /// <summary>Screen pixel at the centre of a UI rectangle.</summary>
    public static Vector2 Center(Transform t)
    {
        var c = new Vector3[4];
        ((RectTransform)t).GetWorldCorners(c);
        var mid = (c[0] + c[2]) / 2;
        var root = t;
        while (root.parent is RectTransform) root = root.parent;
        var canvas = root.GetComponent<Canvas>();
        return canvas != null && canvas.renderMode == RenderMode.ScreenSpaceCamera ? (Vector2)canvas.worldCamera.WorldToScreenPoint(mid) : (Vector2)mid;
    }

    public static int Count(string line) => Log.Count(l => l == line);
}
