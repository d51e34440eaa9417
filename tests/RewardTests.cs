using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zalmera;
using Scene = Zalmera.Scene;

public class RewardTests
{
    static void StartInLobby()
    {
        Host.StartGame();
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
    }

    static int LitHearts() => Enumerable.Range(0, 7).Count(i => Giftbar.Instance.heartsTransform.GetChild(i).GetComponent<Image>().enabled);

    [Fact]
    public void J19_HeartsAppearEvery60To120SecondsAtMostSeven()
    {
        StartInLobby();
        for (int i = 0; i < 8; i++)
            GameScene.Prop("Spot" + i, null, new Vector3(2 + 4 * i, 4, 0)).gameObject.AddComponent<HeartItem>();
        Host.Frames();
        Assert.All(HeartItem.hearts, h => Assert.False(h.Active));
        Host.Wait(59f);
        Assert.Equal(0, HeartItem.hearts.Count(h => h.Active));
        Host.Wait(61f);
        Assert.Equal(1, HeartItem.hearts.Count(h => h.Active));
        Host.Wait(14 * 60f);
        Assert.Equal(7, HeartItem.hearts.Count(h => h.Active));
    }

    [Fact]
    public void J20_CollectedHeartFliesToTheGiftBarCountsAndIsSaved()
    {
        StartInLobby();
        var heart = GameObject.Find("World").transform.Find("Heart").GetComponent<HeartItem>();
        heart.ShowHeart();
        Host.Wait(0.3f);
        var p = Camera.main.WorldToScreenPoint(heart.transform.position);
        Host.PressScreen(p);
        Host.ReleaseScreen(p);
        Assert.Contains("♪ Get Heart", Host.Log);
        Host.Wait(1.1f);
        Assert.False(heart.Active);
        Assert.Equal(1, GameManager.Instance.HeartsCollected);
        Assert.Equal(1, LitHearts());
        Assert.Contains("KEY_HEARTS", Utilities.DeserializeObject<Save>(PlayerPrefs.GetString("SAVE")).intDictionary.Where(kv => kv.Value == 1).Select(kv => kv.Key));
    }

    [Fact]
    public void J22_StarFliesToTheCounterAndTheLabelShowsTheCount()
    {
        StartInLobby();
        var star = new GameObject("Star").AddComponent<StarItem>();
        star.StarGo();
        Host.Wait(0.6f);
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
