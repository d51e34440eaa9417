/*
 * Checks the lobby's menu bar. StartInLobby starts the game and taps a fixed world point to enter
 * the lobby, then the tests click fixed screen points for the Characters, Clothes and Home
 * buttons. Each click is followed by a 0.7 s wait so the layout or scene move finishes, and the
 * tests assert on layout visibility, the camera height and the selected scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Host;
using Zalmera;
using Scene = Zalmera.Scene;

public class MenuTests : GameTest
{
    static readonly Vector2 Characters = new Vector2(440, 40), Clothes = new Vector2(640, 40), Home = new Vector2(1200, 900);

    static void StartInLobby()
    {
        Host.StartGame();
        // J10 uses the same tap at world point (-20, 6) to go from the main menu back to the
        // lobby.
        var p = Camera.main.WorldToScreenPoint(new Vector3(-20, 6, 0));
        Host.PressScreen(p);
        Host.ReleaseScreen(p);
    }

    static MenuLayout Layout(MenuLayout.LayoutType t) => MenuCanvas.Instance.GetLayout(t);

    [Fact]
    public void J09_LayoutButtonsToggleOneLayoutAndShiftTheCamera()
    {
        StartInLobby();
        Host.Click(Characters);
        Assert.True(Layout(MenuLayout.LayoutType.CharactersLayout).IsVisible);
        // A press while the layout moves is refused.
        Host.Click(Clothes);
        Assert.False(Layout(MenuLayout.LayoutType.ClothesLayout).IsVisible);
        Host.Wait(0.7f);
        // With a layout open, the camera is lowered by MenuCanvas.bonusHeight, 2.4, from its
        // resting y of 7.68.
        Assert.Equal(7.68f - 2.4f, Camera.main.transform.position.y, 3);
        Assert.Equal(2.4f, MenuCanvas.bonusHeight, 3);

        // Switching straight from Characters to Clothes keeps the camera lowered, since one layout
        // replaces the other.
        Host.Click(Clothes);
        Host.Wait(0.7f);
        Assert.True(Layout(MenuLayout.LayoutType.ClothesLayout).IsVisible);
        Assert.False(Layout(MenuLayout.LayoutType.CharactersLayout).IsVisible);
        Assert.Equal(7.68f - 2.4f, Camera.main.transform.position.y, 3);

        // Clicking the open layout's button again closes it, and the camera goes back to 7.68.
        Host.Click(Clothes);
        Host.Wait(0.7f);
        Assert.False(MenuCanvas.Instance.IsAnyLayoutVisible());
        Assert.Equal(7.68f, Camera.main.transform.position.y, 3);
    }

    [Fact]
    public void J10_HomeClosesTheLayoutGoesToTheMainMenuAndTheNextTapReturns()
    {
        StartInLobby();
        Host.Click(Characters);
        Host.Wait(0.7f);
        Host.Click(Home);
        // Right after the click the scene is still the lobby; it becomes the main menu only after
        // 0.7 s, once the layout has closed.
        Assert.Equal(Scene.Type.Lobby, ScreenManager.Instance.SelectedScene);
        Host.Wait(0.7f);
        Assert.Equal(Scene.Type.MainMenu, ScreenManager.Instance.SelectedScene);
        Assert.False(MenuCanvas.Instance.IsAnyLayoutVisible());

        var p = Camera.main.WorldToScreenPoint(new Vector3(-20, 6, 0));
        Host.PressScreen(p);
        Host.ReleaseScreen(p);
        Assert.Equal(Scene.Type.Lobby, ScreenManager.Instance.SelectedScene);

        // A Home button that is gone no longer follows the location changes.
        Object.Destroy(GameObject.Find("HomeButton"));
        // After the destroyed button's frame has passed, the scene change must run without
        // touching it, and the test passes if nothing throws.
        Host.Frames();
        ScreenManager.Instance.GoToScene(Scene.Type.MainMenu);
    }
}
