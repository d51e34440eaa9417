/*
 * Tests for the cross-promotion features on the main menu. Games and icons are pushed into
 * ParseController's lists. The tests then read the icons built in the games layout, the banner,
 * and the log lines for opening a game, the store or an ad. Every case starts fresh, so the lists
 * hold only what the test adds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Host;
using Zalmera;
using Scene = Zalmera.Scene;

public class CrossPromoTests : GameTest
{
    /// <summary>
    /// Builds a games_id whose bundle, url and app_id are all derived from the id, so a log line
    /// can be matched to its game.
    /// </summary>
    static games_id Game(int id) => new games_id { game_id = id, bundle = "com.other.game" + id, url = "https://app.appsflyer.com/id" + id, app_id = "id" + id };

    /// <summary>
    /// Games and icons are added in the same order, so the icon at index i belongs to game i; the
    /// 0.2 s wait lets the menu fill the layout before its items are returned.
    /// </summary>
    static Transform StartWithGames(params int[] ids)
    {
        Host.Fresh();
        SceneManager.Register("Game", GameScene.Build);
        SceneManager.Load(0);
        var parse = ParseController.instance;
        foreach (var id in ids) { parse.Games.Add(Game(id)); parse.Icons.Add(GameScene.Sprite("icon" + id)); }
        Host.Wait(0.2f);
        return MenuCanvas.Instance.GetLayout(MenuLayout.LayoutType.GamesLayout).ItemsTransform;
    }

    /// <summary>
    /// Names of the layout's children in sibling order.
    /// </summary>
    static string[] Icons(Transform items) => items.Cast<Transform>().Select(t => t.name).ToArray();

    [Fact]
    public void J44_MainMenuFillsTheGamesLayoutByIdFromHighestAtMostEvery30Seconds()
    {
        // Added as 3, 1, 2, the icons come out sorted by id from the highest, each with its own
        // sprite.
        var items = StartWithGames(3, 1, 2);
        Assert.Equal(new[] { "game_id_3", "game_id_2", "game_id_1" }, Icons(items));
        Assert.Equal("icon3", items.GetChild(0).GetComponent<Image>().sprite.name);

        ParseController.instance.Games.Add(Game(7));
        ParseController.instance.Icons.Add(GameScene.Sprite("icon7"));
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        ScreenManager.Instance.GoToScene(Scene.Type.MainMenu);
        Host.Frames();
        // An immediate revisit does not rebuild the list, so game 7 is missing; after 30 s the
        // next visit adds it at the front.
        Assert.Equal(3, items.childCount);
        Host.Wait(30f);
        ScreenManager.Instance.GoToScene(Scene.Type.MainMenu);
        Host.Frames();
        Assert.Equal(new[] { "game_id_7", "game_id_3", "game_id_2", "game_id_1" }, Icons(items));
    }

    [Fact]
    public void J45_IconOpensInstalledGameElseWarnsOfflineElseGateOrAdToTheStore()
    {
        var items = StartWithGames(1, 2, 3);
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Click(new Vector2(840, 40));
        Host.Wait(0.7f);
        // With the icons ordered 3, 2, 1, child 2 is game 1's icon.
        var icon = Host.Center(items.GetChild(2));

        // The icons lie in a row: the second one is game 2's.
        AndroidJavaObject.InstalledPackages.Add("com.other.game2");
        Host.Click(Host.Center(items.GetChild(1)));
        Assert.Contains("startActivity com.other.game2", Host.Log);
        AndroidJavaObject.InstalledPackages.Clear();

        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Click(icon);
        Assert.Contains(Host.Log, l => l.StartsWith("Alert: No Internet detected"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        Host.Click(icon);
        // Online and not installed, an interstitial is shown and the store link is opened with the
        // promo parameters appended.
        Assert.Contains("Interstitial: interstitial_1", Host.Log);
        Assert.Contains("OpenURL https://app.appsflyer.com/id1?pid=com.zalmera.game&c=icon&af_sub1=interstitial_1", Host.Log);

        // A low-end device asks the sum first; a wrong answer opens nothing, a right one the store.
        SystemInfo.systemMemorySize = 512;
        try
        {
            foreach (bool right in new[] { false, true })
            {
                Host.Log.Clear();
                Host.Click(icon);
                var test = MaturityTest.Instance;
                Assert.Equal(Vector3.one, test.transform.localScale);
                string sum = test.Formula.text.TrimEnd(' ', '=');
                int result = sum.Split('+').Sum(x => int.Parse(x.Trim()));
                var texts = new[] { test.text_A, test.text_B, test.text_C };
                // For a right answer the first matching choice is clicked; for a wrong one, the
                // first non-matching choice, or the first choice if every choice matches.
                var pick = texts.First(t => (int.Parse(t.text) == result) == right || (!right && texts.All(x => int.Parse(x.text) == result)));
                Host.Click(Host.Center(pick.transform));
                Assert.Contains("Parental control passed: " + (int.Parse(pick.text) == result), Host.Log);
                // Only a right answer opens a link.
                Assert.Equal(int.Parse(pick.text) == result, Host.Log.Any(l => l.StartsWith("OpenURL")));
            }
        }
        finally { SystemInfo.systemMemorySize = 2048; }
    }

    [Fact]
    public void J45_BannerShowsOnTheMainMenuOnceDownloaded()
    {
        Host.Fresh();
        SceneManager.Register("Game", () =>
        {
            GameScene.Build();
            GameScene.MakeUI("Banner", GameObject.Find("MenuCanvas").transform, Vector2.zero, new Vector2(300, 100), typeof(Image), typeof(UICrossPromoBanner));
        });
        SceneManager.Load(0);
        Host.Wait(0.2f);
        var banner = GameObject.Find("MenuCanvas").transform.Find("Banner").gameObject;
        // The banner stays hidden until one is downloaded, and it is hidden again outside the main
        // menu.
        Assert.False(banner.activeSelf);
        ParseController.instance.DownloadBanner(GameScene.Sprite("banner", 3, 1), Game(4));
        Assert.True(banner.activeSelf);
        Assert.Equal("banner", banner.GetComponent<Image>().sprite.name);
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Assert.False(banner.activeSelf);
    }
}
