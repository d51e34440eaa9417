/*
 * Checks the reward loop of hearts, stars, the gift bar, the surprise gift, the heart menu and the
 * daily reward. Each test starts the game, moves to the lobby and reads GameManager counters, UI
 * state and logged sounds. Saved values are checked by reading the PlayerPrefs "SAVE" string back
 * through Utilities.DeserializeObject<Save>. Setup actions passed to Host.StartGame build extra UI
 * under MenuCanvas before the game starts. Tests set counters such as HeartsCollected or LastDay
 * directly to reach a state without waiting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Host;
using Zalmera;
using Scene = Zalmera.Scene;

public class RewardTests : GameTest
{
    static void StartInLobby()
    {
        Host.StartGame();
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
    }

    /// <summary>
    /// Counts the enabled Images among the first seven children of the gift bar's hearts transform.
    /// It assumes at least seven children, since GetChild throws for a missing index.
    /// </summary>
    static int LitHearts() => Enumerable.Range(0, 7).Count(i => Giftbar.Instance.heartsTransform.GetChild(i).GetComponent<Image>().enabled);

    [Fact]
    public void J19_HeartsAppearEvery60To120SecondsAtMostSeven()
    {
        StartInLobby();
        // Eight spots are made, one more than the cap, so the cap of seven is what limits the
        // count and not the number of spots.
        for (int i = 0; i < 8; i++)
            GameScene.Prop("Spot" + i, null, new Vector3(2 + 4 * i, 4, 0)).gameObject.AddComponent<HeartItem>();
        Host.Frames();
        Assert.All(HeartItem.hearts, h => Assert.False(h.Active));
        // At 59 s no heart may show yet. By 120 s (59 + 61) exactly one has appeared, which fits
        // the 60 to 120 s interval.
        Host.Wait(59f);
        Assert.Equal(0, HeartItem.hearts.Count(h => h.Active));
        Host.Wait(61f);
        Assert.Equal(1, HeartItem.hearts.Count(h => h.Active));
        // The total is now 960 s. Even at the longest 120 s gap, that allows eight appearances, so
        // seeing seven shows the cap at work.
        Host.Wait(14 * 60f);
        Assert.Equal(7, HeartItem.hearts.Count(h => h.Active));
    }

    [Fact]
    public void J20_CollectedHeartFliesToTheGiftBarCountsAndIsSaved()
    {
        StartInLobby();
        // ShowHeart forces this heart on so the test does not wait 60 s. After 0.3 s,
        // WorldToScreenPoint finds where to press.
        var heart = GameObject.Find("World").transform.Find("Heart").GetComponent<HeartItem>();
        heart.ShowHeart();
        Host.Wait(0.3f);
        var p = Camera.main.WorldToScreenPoint(heart.transform.position);
        Host.PressScreen(p);
        Host.ReleaseScreen(p);
        Assert.Contains("♪ Get Heart", Host.Log);
        // 1.1 s lets the heart's flight to the gift bar finish before the counter, the bar and the
        // save are checked.
        Host.Wait(1.1f);
        Assert.False(heart.Active);
        Assert.Equal(1, GameManager.Instance.HeartsCollected);
        Assert.Equal(1, LitHearts());
        // Only keys whose saved value is 1 are kept, so KEY_HEARTS must be stored with the new
        // count.
        Assert.Contains("KEY_HEARTS", Utilities.DeserializeObject<Save>(PlayerPrefs.GetString("SAVE")).intDictionary.Where(kv => kv.Value == 1).Select(kv => kv.Key));
    }

    [Fact]
    public void J22_StarFliesToTheCounterAndTheLabelShowsTheCount()
    {
        StartInLobby();
        var star = new GameObject("Star").AddComponent<StarItem>();
        star.StarGo();
        Host.Wait(0.6f);
        // This uses Unity's equality, which treats a destroyed component as null, so the star must
        // have removed itself within 0.6 s.
        Assert.True(star == null);
        Assert.Equal(1, GameManager.Instance.StarsColected);
        Assert.Equal("X1", MenuCanvas.Instance.StarsAmmount.text);
        Assert.Equal(1, Host.Count("♪ star_added_to_menu"));

        // On the main menu the star counts silently.
        ScreenManager.Instance.GoToScene(Scene.Type.MainMenu);
        new GameObject("Star").AddComponent<StarItem>().StarGo();
        Host.Wait(0.6f);
        Assert.Equal("X2", MenuCanvas.Instance.StarsAmmount.text);
        Assert.Equal(1, Host.Count("♪ star_added_to_menu"));
    }
}

public class GiftTests : GameTest
{
    static Transform Canvas => GameObject.Find("MenuCanvas").transform;

    [Fact]
    public void J21_SevenHeartsOpenTheSurpriseGiftAndTheChosenPrizeIsUnlocked()
    {
        Host.StartGame();
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        // Setting the counter to seven directly is enough. After one frame the win sound is logged
        // and the gift bar's animator is in its box state.
        GameManager.Instance.HeartsCollected = 7;
        Host.Frames();
        Assert.Contains("♪ Win Gift Effect", Host.Log);
        Assert.Equal("GiftBarBoxAnimation", Giftbar.Instance.GetComponent<Animator>().CurrentState);

        // Clicking the gift selects the Flowerstore scene and shows the bubble chooser.
        Host.Click(Host.Center(Giftbar.Instance.img.transform));
        Assert.Equal(Scene.Type.Flowerstore, ScreenManager.Instance.SelectedScene);
        var bubbles = BubbleManager.Instance;
        Assert.True(bubbles.gameObject.activeSelf);

        Host.Click(Host.Center(bubbles.obj_one.transform));
        Assert.Contains("♪ Open Fish Tank Prize 1", Host.Log);
        // The shown prize is the child whose name ends in "(Clone)". Its entry in bubbles.objects
        // is matched by that name minus the suffix, which gives the id to look for after choosing.
        var prize = bubbles.obj_one.transform.Cast<Transform>().First(t => t.name.EndsWith("(Clone)"));
        var pair = bubbles.objects.First(o => prize.name == o.obj.name + "(Clone)");
        Host.Click(Host.Center(bubbles.obj_one.transform.Find("Choose")));
        Assert.False(bubbles.gameObject.activeSelf);
        Assert.Equal(0, GameManager.Instance.HeartsCollected);
        Assert.Contains(pair.id, GameManager.Instance.UnlockedItemsID);
        // Choosing resets the hearts to 0, unlocks the id, saves it in the comma-separated
        // KEY_UNLOCKED_ITEMS string, and leaves two entries in the bubble list.
        Assert.Equal(2, bubbles.objects.Count);
        Assert.Contains(pair.id.ToString(), Utilities.DeserializeObject<Save>(PlayerPrefs.GetString("SAVE")).stringDictionary["KEY_UNLOCKED_ITEMS"].Split(','));
        Host.Wait(1.1f);
        var place = GiftPlace.Places.Single();
        Assert.Equal(pair.id == 101, place.gameObject.activeSelf);
    }

    [Fact]
    public void J23_DailyRewardShowsOnANewDayAndGivesTheDaysReward()
    {
        Host.StartGame(() =>
        {
            // The popup gets seven day images, seven this-day images, six covers, and six prizes
            // and checks that start hidden. Its Collect button calls GetDayReward through a
            // persistent listener.
            var popup = GameScene.MakeUI("DayReward", Canvas, Vector2.zero, new Vector2(800, 500));
            var dr = popup.AddComponent<DayReward>();
            Image Img(string n, int i) => GameScene.MakeUI(n + i, popup.transform, new Vector2(-300 + 100 * i, 150), new Vector2(80, 80), typeof(Image)).GetComponent<Image>();
            dr.DayImages = Enumerable.Range(0, 7).Select(i => Img("Day", i)).ToArray();
            dr.ThisDayImages = Enumerable.Range(0, 7).Select(i => Img("ThisDay", i)).ToArray();
            dr.coverToHide = Enumerable.Range(0, 6).Select(i => Img("Cover", i).gameObject).ToArray();
            dr.prizeToShow = Enumerable.Range(0, 6).Select(i => { var g = Img("Prize", i).gameObject; g.SetActive(false); return g; }).ToArray();
            dr.Checked = Enumerable.Range(0, 6).Select(i => { var g = Img("Check", i).gameObject; g.SetActive(false); return g; }).ToArray();
            dr.Day = GameScene.Sprite("day");
            dr.Today = GameScene.Sprite("today");
            dr.Heart = Engine.AsPrefab(GameScene.Prop("RewardHeart", null, Vector3.zero).gameObject);
            dr.Star = Engine.AsPrefab(GameScene.Make("RewardStar", null, Vector3.zero, typeof(SpriteRenderer)));
            dr.bubbles = Canvas.Find("Bubbles").GetComponent<BubbleManager>();
            dr.menuLayouts = new MenuLayout[0];
            var collect = GameScene.MakeUI("Collect", popup.transform, new Vector2(0, -200), new Vector2(200, 60), typeof(Image), typeof(Button));
            collect.GetComponent<Button>().onClick.AddPersistentListener(dr, "GetDayReward");
        });
        var popupT = Canvas.Find("DayReward");
        // The popup waits at zero scale until a lobby visit. About 2.2 s after entering the lobby,
        // it has grown to full scale and played its sound.
        Assert.Equal(Vector3.zero, popupT.localScale);
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Wait(2.2f);
        Assert.Equal(Vector3.one, popupT.localScale);
        Assert.Contains("♪ daily bonus pop up window", Host.Log);
        Assert.Equal("today", DayReward.Instance.ThisDayImages[0].sprite.name);

        // After the click and 5 s, the first day's reward shows as 7 hearts, the day becomes 1,
        // and LastDay holds today's OLE date truncated to an int. The popup has shrunk away.
        Host.Click(new Vector2(640, 280));
        Host.Wait(5f);
        Assert.Equal(7, GameManager.Instance.HeartsCollected);
        Assert.Equal(1, GameManager.Instance.CurrentDay);
        Assert.Equal((int)System.DateTime.Today.ToOADate(), GameManager.Instance.LastDay);
        Assert.True(popupT.localScale.x < 0.01f);
        Assert.Contains("KEY_DAY", Utilities.DeserializeObject<Save>(PlayerPrefs.GetString("SAVE")).intDictionary.Where(kv => kv.Value == 1).Select(kv => kv.Key));

        // The same day shows nothing; the next day gives a gift from the bubbles.
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Wait(2.2f);
        Assert.True(popupT.localScale.x < 0.01f);
        // Setting LastDay to 0 makes the next lobby visit count as a new day, so the popup shows
        // again with the first day checked.
        GameManager.Instance.LastDay = 0;
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Wait(6f);
        Assert.Equal(Vector3.one, popupT.localScale);
        Assert.True(DayReward.Instance.Checked[0].activeSelf);
        Host.Click(new Vector2(640, 280));
        Host.Frames();
        Assert.Contains("♪ choose surprise present", Host.Log);
        // The day-two click logs the surprise sound, moves the day to 2 and expects two entries in
        // the bubble list.
        Assert.Equal(2, GameManager.Instance.CurrentDay);
        Assert.Equal(2, BubbleManager.Instance.objects.Count);
    }

    [Fact]
    public void J24_HeartCollectShowsTheHeartsMenuAndFillsTheBar()
    {
        Host.StartGame(() =>
        {
            // The menu carries an Animator whose isVisible flag the test reads, plus a seven-slot
            // heart bar. Each big heart's Clicked component calls Heart.Collect.
            var menu = GameScene.MakeUI("HeartsMenu", Canvas, new Vector2(0, 300), new Vector2(500, 100), typeof(Animator));
            menu.AddComponent<UIHeartsMenu>();
            var bar = menu.AddComponent<UIHeartBar>();
            for (int i = 0; i < 7; i++)
                bar.hearts.Add(GameScene.MakeUI("Slot" + i, menu.transform, new Vector2(-210 + 70 * i, 0), new Vector2(60, 60), typeof(Image)));
            for (int i = 0; i < 2; i++)
            {
                var heart = GameScene.Prop("BigHeart" + i, null, new Vector3(20 + 3 * i, 8, 0));
                heart.gameObject.AddComponent<Animator>();
                var h = heart.gameObject.AddComponent<Heart>();
                heart.gameObject.AddComponent<Clicked>().onClick.AddPersistentListener(h, "Collect");
            }
        });
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        var menuT = Canvas.Find("HeartsMenu");
        var slots = menuT.GetComponent<UIHeartBar>().hearts;
        // All slots start inactive, and each collected heart is expected to light one.
        Assert.All(slots, s => Assert.False(s.activeSelf));

        var p = Camera.main.WorldToScreenPoint(new Vector3(20, 8, 0));
        Host.PressScreen(p);
        Host.ReleaseScreen(p);
        Assert.Equal(1, GameManager.Instance.HeartsCollected);
        Assert.Contains("♪ Get Heart", Host.Log);
        // The first collect sets isVisible, lights slot 0 and removes BigHeart0 within 1 s. About
        // 3.1 s after the click, isVisible is off again.
        Assert.True(menuT.GetComponent<Animator>().GetBool("isVisible"));
        Host.Wait(1f);
        Assert.True(slots[0].activeSelf && slots[0].GetComponent<Image>().enabled);
        Assert.Null(GameObject.Find("BigHeart0"));
        Host.Wait(2.1f);
        Assert.False(menuT.GetComponent<Animator>().GetBool("isVisible"));

        // The seventh heart fills the bar and plays the win sound; a gift-box click clears it.
        GameManager.Instance.HeartsCollected = 5;
        for (int i = 1; i < 6; i++) slots[i].SetActive(true);
        int wins = Host.Count("♪ Win Gift Effect");
        p = Camera.main.WorldToScreenPoint(new Vector3(23, 8, 0));
        Host.PressScreen(p);
        Host.ReleaseScreen(p);
        Host.Wait(1f);
        Assert.True(slots.All(s => s.activeSelf));
        Assert.True(Host.Count("♪ Win Gift Effect") > wins);
        Assert.Equal(6, GameManager.Instance.HeartsCollected);
        GameManager.Instance.HeartsCollected = 7;
        // With the counter set to 7, a gift-box click is expected to switch every slot off.
        Host.Click(Host.Center(Giftbar.Instance.img.transform));
        Assert.All(slots, s => Assert.False(s.activeSelf));
    }
}
