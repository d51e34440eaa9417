/*
 * Tests for dragging and dropping props and for saving progress. Touches are sent through
 * Host.PressScreen and ReleaseScreen, with world points converted by Pixel. Results are read from
 * PickController, InputManager and the GameManager singleton. The save test quits, starts fresh
 * and points PlayerPrefs at the same file, so the second run can only see what SaveManager wrote.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Host;
using Zalmera;

public class CoreTests : GameTest
{

    [Fact]
    public void J04_DragAndDropIntoContainer_TapSnapsBack_FreeDropFalls()
    {
        // The handle on S_PICK gives the cup a sorting layer to return to after a drag.
        Host.StartGame(() => Host.Shown("Cup Handle", GameObject.Find("Cup").transform, new Vector3(0.4f, 0, 0)).GetComponent<SpriteRenderer>().sortingLayerName = "S_PICK");
        Tap(new Vector3(-20, 6, 0));
        var cup = GameObject.Find("Cup").GetComponent<PickController>();
        var shelf = GameObject.Find("Shelf");

        Host.PressScreen(Pixel(cup.transform.position));
        // The pressed cup becomes InputManager's topmost item and moves to the S_DRAG layer while
        // held.
        Assert.Same(cup, InputManager.Instance.TopMost);
        Assert.Equal("S_DRAG", cup.MainSprite.sortingLayerName);
        Host.PressScreen(Pixel(new Vector3(19, 5, 0)));
        Assert.Equal(19f, cup.transform.position.x, 2);
        Host.PressScreen(Pixel(shelf.transform.position));
        // Released over the shelf, the cup is parented to it at local zero and input lets go of
        // it.
        Host.ReleaseScreen(Pixel(shelf.transform.position));
        Assert.Null(InputManager.Instance.TopMost);
        Assert.Same(shelf.transform, cup.transform.parent);
        Assert.Equal(Vector3.zero, cup.transform.localPosition);

        // A tap leaves it where it was, still held by the shelf, back on its sorting layer
        // (read from the handle, as the cup's own order is 0).
        Tap(cup.transform.position);
        Host.Wait(0.5f);
        Assert.Same(shelf.transform, cup.transform.parent);
        Assert.True(cup.RigidbodyObj.isKinematic);
        Assert.Equal("S_PICK", cup.MainSprite.sortingLayerName);

        // Dropped in the air, with no L_FREEZE under it, it is free to fall.
        Host.PressScreen(Pixel(cup.transform.position));
        // (18, 12) has no freeze area under it, so the cup is unparented and its rigidbody turns
        // dynamic.
        Host.PressScreen(Pixel(new Vector3(18, 12, 0)));
        Host.ReleaseScreen(Pixel(new Vector3(18, 12, 0)));
        Assert.NotSame(shelf.transform, cup.transform.parent);
        Assert.False(cup.RigidbodyObj.isKinematic);

        // Landing plays the drop sound once.
        Physics2D.Land(cup.gameObject);
        // Two landings must still give only one drop sound.
        Physics2D.Land(cup.gameObject);
        Assert.Equal(1, Host.Count("♪ drop on floor - generic op1"));
    }

    [Fact]
    public void J05_ProgressSavedIsLoadedAtNextStart()
    {
        Host.StartGame();
        var file = PlayerPrefs.FilePath;
        GameManager.Instance.IAPCollected = 4;
        GameManager.Instance.CurrentDay = 3;
        GameManager.Instance.StarsColected = 12;
        GameManager.Instance.UnlockedItemsID.Add(5);
        GameManager.Instance.UnlockedItemsID.Add(9);
        GameManager.Instance.HeartsCollected = 2;
        SaveManager.Instance.SaveGame();
        Application.Quit();

        Host.Fresh();
        // Reusing the saved file path is what lets the fresh run load the values written above;
        // two frames give the load time to run.
        PlayerPrefs.FilePath = file;
        SceneManager.Register("Game", GameScene.Build);
        SceneManager.Load(0);
        Host.Frames(2);
        Assert.Equal(2, GameManager.Instance.HeartsCollected);
        Assert.Equal(12, GameManager.Instance.StarsColected);
        Assert.Equal(4, GameManager.Instance.IAPCollected);
        Assert.Equal(3, GameManager.Instance.CurrentDay);
        // Unlocked IDs come back in the order they were added.
        Assert.Equal(new[] { 5, 9 }, GameManager.Instance.UnlockedItemsID.ToArray());
    }
}
