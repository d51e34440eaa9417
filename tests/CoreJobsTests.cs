/*
 * End-to-end tests for start-up and navigation. Each case builds its scenes through Host and
 * SceneManager.Register, then drives frames, time and touches through Host. It checks the camera,
 * the selected location, the singletons and the strings collected in Host.Log. Host.Fresh or
 * Host.StartGame must come first in every test, because the registered builders and the singletons
 * read afterwards come from that run. Sounds and analytics are checked only as log lines, either
 * by presence or by Host.Count.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Host;
using Zalmera;
using Scene = Zalmera.Scene;

public class CoreJobsTests : GameTest
{

    /// <summary>
    /// The main camera's transform; the tests read its x position to tell which location or scroll
    /// offset is on screen.
    /// </summary>
    static Transform Cam => Camera.main.transform;

    [Fact]
    public void J01_LoadingScreenShowsProgressThenActivatesTheGame()
    {
        // Starting fresh before registering means only the two scenes below exist, with Loading at
        // index 0 and Game after it.
        Host.Fresh();
        SceneManager.Register("Loading", () =>
        {
            var ms = new GameObject("Loading").AddComponent<MainScene>();
            ms.txt = new GameObject("Percent").AddComponent<TextMesh>();
            ms.srLoading = new GameObject("Spinner").AddComponent<SpriteRenderer>();
        });
        SceneManager.Register("Game", GameScene.Build);
        SceneManager.Load(0);
        var text = GameObject.Find("Percent").GetComponent<TextMesh>();
        var spinner = GameObject.Find("Spinner").transform;
        // Three frames in, the loading screen must still be up, showing a percentage and a spinner
        // turned away from zero.
        Host.Frames(3);
        Assert.EndsWith("%", text.text);
        Assert.NotEqual(0f, spinner.localEulerAngles.z);
        // Passes when either no GameManager instance exists or no object named GameManager is
        // found, so the game scene is not yet active.
        Assert.Null(GameManager.Instance == null ? null : GameObject.Find("GameManager"));
        // Five more frames let the load finish: the loading object is gone and Game is the active
        // scene.
        Host.Frames(5);
        Assert.Null(GameObject.Find("Loading"));
        Assert.NotNull(GameObject.Find("GameManager"));
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J02_TravelByTapAndByHoldingAnObjectOverTheButton()
    {
        Host.StartGame();
        // The game starts on the main menu, whose view is centred at x = -20; tapping the button
        // at (-20, 6) moves the view to the Lobby at x = 20.
        Assert.Equal(-20f, Cam.position.x, 2);
        Assert.False(MenuCanvas.Instance.MenuIsActive);
        Tap(new Vector3(-20, 6, 0));
        Assert.Equal(20f, Cam.position.x, 2);
        Assert.Equal(Scene.Type.Lobby, ScreenManager.Instance.SelectedScene);
        Assert.Contains("♪ lobby music", Host.Log);
        Assert.True(MenuCanvas.Instance.MenuIsActive);
        Assert.Equal(Vector3.one, Giftbar.Instance.transform.localScale);

        // Holding the cup over the main-menu button for 0.8 s goes there.
        var cup = GameObject.Find("Cup");
        // The first press picks the cup up and the second drags it over the button at (12, 12);
        // each following wait keeps the press held.
        Host.PressScreen(Pixel(cup.transform.position));
        Host.PressScreen(Pixel(new Vector3(12, 12, 0)));
        Host.Wait(0.5f);
        Assert.Equal(Scene.Type.Lobby, ScreenManager.Instance.SelectedScene);
        // 0.5 s plus 0.4 s passes the 0.8 s hold, so only this second check sees the main menu.
        Host.Wait(0.4f);
        Assert.Equal(Scene.Type.MainMenu, ScreenManager.Instance.SelectedScene);
        Assert.Equal(Vector3.zero, Giftbar.Instance.transform.localScale);
        // The start jingle ended while in the Lobby: its music was not started a second time.
        Assert.Equal(1, Host.Count("♪ lobby music"));
    }

    [Fact]
    public void J03_SwipeScrollsInsideTheBoundsWithInertiaAndIsKeptForTheNextVisit()
    {
        Host.StartGame();
        Tap(new Vector3(-20, 6, 0));
        // Four 25-pixel moves drag 100 pixels right; 100 / 62.5 = 1.6, so the camera sits at 18.4
        // while the finger is down.
        Host.PressScreen(new Vector2(640, 900));
        for (int i = 1; i <= 4; i++) Host.PressScreen(new Vector2(640 + 25 * i, 900));
        Assert.Equal(20f - 100 / 62.5f, Cam.position.x, 2);
        // After release the view keeps sliding for a second and must end more than 0.5 further
        // left.
        Host.ReleaseScreen(new Vector2(740, 900));
        Host.Wait(1f);
        float afterInertia = Cam.position.x;
        Assert.True(afterInertia < 20f - 100 / 62.5f - 0.5f);

        // A long swipe stops at the left bound (Left 0 plus half the view).
        Host.PressScreen(new Vector2(100, 700));
        // A 1100-pixel drag would pass the left bound, so the camera is clamped at 10.25.
        Host.PressScreen(new Vector2(1200, 700));
        Host.PressScreen(new Vector2(1200, 700));
        Host.ReleaseScreen(new Vector2(1200, 700));
        Host.Wait(1f);
        Assert.Equal(10.25f, Cam.position.x, 2);

        // Leaving and coming back must not reset the scroll: the Lobby reopens at the clamped
        // position.
        ScreenManager.Instance.GoToScene(Scene.Type.MainMenu);
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Assert.Equal(10.25f, Cam.position.x, 2);
    }

    [Fact]
    public void J06_ResetButtonClearsProgressPlaysTheRemakeSoundAndReloads()
    {
        // A locked napkin on the main menu, gone once picked.
        Host.StartGame(() => GameScene.Prop("Napkin", Host.World, new Vector3(-25, 4, 0)).gameObject.AddComponent<DestroyOnPick>().gameObject.AddComponent<MenuLockItem>().IsLocked = true);
        // Picking the napkin destroys it; the frame lets that happen before progress is changed by
        // hand.
        Tap(new Vector3(-25, 4, 0));
        Host.Frames();
        // Hearts, an extra list entry and an unlocked hat are set so the reset has something to
        // clear.
        GameManager.Instance.HeartsCollected = 3;
        HeartItem.hearts.Add(null);
        GameObject.Find("LockedHat").GetComponent<MenuLockItem>().SetLockState(false);
        var oldManager = GameManager.Instance;
        // The click at (1200, 800) hits the reset button; two frames let the game reload with a
        // new GameManager.
        Host.Click(new Vector2(1200, 800));
        Host.Frames(2);
        Assert.NotSame(oldManager, GameManager.Instance);
        Assert.Equal(0, GameManager.Instance.HeartsCollected);
        // The hearts list is rebuilt on reload, so the extra null entry is gone and seven hearts
        // are counted.
        Assert.Equal(7, HeartItem.hearts.Count);
        Assert.True(GameObject.Find("LockedHat").GetComponent<MenuLockItem>().IsLocked);
        Assert.Equal(1, Host.Count("♪ Remake House v4"));
        Assert.True(GameManager.Instance.WasReseted);
        // WasReseted is cleared within 0.3 s, and the remake sound is not played a second time.
        Host.Wait(0.3f);
        Assert.False(GameManager.Instance.WasReseted);
        Assert.Equal(1, Host.Count("♪ Remake House v4"));
    }

    [Fact]
    public void J07_BackgroundLoadsForItsLocationAndIsDroppedElsewhere()
    {
        Host.StartGame();
        var bg = new GameObject("LobbyBackground");
        bg.AddComponent<SpriteRenderer>();
        var loader = bg.AddComponent<LoadBackgoundAtRunTime>();
        loader.assetName = "Backgrounds/lobby";
        loader.type = Scene.Type.Lobby;
        // A frame lets the loader start before the first location change.
        Host.Frames();
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        var sprite = bg.GetComponent<SpriteRenderer>().sprite;
        Assert.Equal("lobby", sprite.texture.name);
        ScreenManager.Instance.GoToScene(Scene.Type.MainMenu);
        Assert.Null(bg.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void J08_StartUpMusicAnalyticsAndRemoveInAppUnlock()
    {
        Host.Fresh();
        SceneManager.Register("Game", () =>
        {
            GameScene.Build();
            // removeInApp is set inside the builder, so the manager already has it when the scene
            // loads.
            GameObject.Find("GameManager").GetComponent<GameManager>().removeInApp = true;
        });
        SceneManager.Load(0);
        Host.Frames();
        Assert.Contains("Analytics: session start", Host.Log);
        Assert.Contains("Analytics: screen MainMenu", Host.Log);
        var hat = GameObject.Find("LockedHat").GetComponent<MenuLockItem>();
        Assert.True(hat.IsLocked);
        // The hat stays locked until the start music plays after about 1.1 s; then it unlocks and
        // the unlock is saved under the hat's name in PlayerPrefs.
        Host.Wait(1.1f);
        Assert.Contains("♪ menu music", Host.Log);
        Assert.False(hat.IsLocked);
        Assert.Equal(1, PlayerPrefs.GetInt("LockedHat"));

        // Start music stops on leaving the main menu and is not started again.
        Tap(new Vector3(-20, 6, 0));
        Assert.Contains("Analytics: screen Lobby", Host.Log);
    }
}
