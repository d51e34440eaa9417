/*
 * Exercises menu panels that each test builds in its StartGame callback: the unlock panel whose
 * Buy button opens the sum question, a UIScreenManager with a default screen and typed buttons,
 * and the device ID label beside a debug panel. StartInLobby runs that callback first, so the
 * panels exist before the lobby is entered.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Host;
using Zalmera;
using Scene = Zalmera.Scene;

public class PanelTests : GameTest
{
    static void StartInLobby(System.Action extra)
    {
        Host.StartGame(extra);
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
    }

    [Fact]
    public void J16_BuyThisOpensTheSumQuestionAndNothingIsBought()
    {
        StartInLobby(() =>
        {
            var canvas = GameObject.Find("MenuCanvas").transform;
            var panel = GameScene.MakeUI("Unlocker", canvas, new Vector2(0, 300), new Vector2(400, 100), typeof(CharacterUnlocker));
            var unlocker = panel.GetComponent<CharacterUnlocker>();
            unlocker.raw = GameScene.MakeUI("Picture", panel.transform, Vector2.zero, new Vector2(50, 50), typeof(RawImage)).GetComponent<RawImage>();
            unlocker.Price = GameScene.MakeUI("Price", panel.transform, Vector2.zero, new Vector2(50, 50), typeof(Text)).GetComponent<Text>();
            var buy = GameScene.MakeUI("Buy", panel.transform, new Vector2(150, 0), new Vector2(80, 80), typeof(Image), typeof(Button));
            // A persistent listener calls BuyThis on the unlocker, as a button wired in the editor
            // would.
            buy.GetComponent<Button>().onClick.AddPersistentListener(unlocker, "BuyThis");
        });
        var hat = GameObject.Find("LockedHat");
        bool? reported = null;
        // Captures the result passed to TestCompleted; it stays null unless the sum question
        // finishes.
        MaturityTest.Instance.TestCompleted = r => reported = r;
        // Opens the panel for LockedHat at price 1.99, which the price text shows followed by a $
        // sign.
        CharacterUnlocker.Instance.TryToUnlock(hat, null, 1.99f);
        Assert.Equal("1.99$", CharacterUnlocker.Instance.Price.text);
        // Clicks the Buy button: the unlock panel shrinks to zero scale and the sum question opens
        // at full scale.
        Host.Click(new Vector2(790, 780));
        Assert.Equal(Vector3.zero, CharacterUnlocker.Instance.transform.localScale);
        var test = MaturityTest.Instance;
        Assert.Equal(Vector3.one, test.transform.localScale);
        // Solves the question from its formula text; for example, "3 + 4 =" trims to "3 + 4",
        // splits on + and sums to 7, and the answer whose text parses to 7 is clicked.
        int result = test.Formula.text.TrimEnd(' ', '=').Split('+').Sum(x => int.Parse(x.Trim()));
        var right = new[] { test.text_A, test.text_B, test.text_C }.First(t => int.Parse(t.text) == result);
        Host.Click(Host.Center(right.transform));
        // A right answer reports true, yet the hat stays locked, because passing the question
        // alone buys nothing.
        Assert.True(reported);
        Assert.True(hat.GetComponent<MenuLockItem>().IsLocked);
    }

    [Fact]
    public void J17_ScreenManagerShowsTheDefaultScreenAndButtonsReportTheirType()
    {
        StartInLobby(() =>
        {
            var canvas = GameObject.Find("MenuCanvas").transform;
            // Screens holds the ParentalControl gate and one other screen; with ParentalControl as
            // defaultScreen, only the gate is active once the lobby opens.
            var screens = GameScene.MakeUI("Screens", canvas, Vector2.zero, new Vector2(600, 400)).AddComponent<UIScreenManager>();
            screens.defaultScreen = UIScreen.Type.ParentalControl;
            var gate = GameScene.MakeUI("GateScreen", screens.transform, Vector2.zero, new Vector2(600, 400), typeof(Image)).AddComponent<UIScreenParentalControl>();
            gate.type = UIScreen.Type.ParentalControl;
            GameScene.MakeUI("OtherScreen", screens.transform, Vector2.zero, new Vector2(600, 400)).AddComponent<UIScreen>().type = UIScreen.Type.Other;
            var b = GameScene.MakeUI("Close", gate.transform, new Vector2(250, 150), new Vector2(60, 60), typeof(Image)).AddComponent<UIButton>();
            b.type = UIButton.Type.Close;
        });
        var screensT = GameObject.Find("MenuCanvas").transform.Find("Screens");
        Assert.True(screensT.Find("GateScreen").gameObject.activeSelf);
        Assert.False(screensT.Find("OtherScreen").gameObject.activeSelf);
        var button = screensT.Find("GateScreen/Close").GetComponent<UIButton>();
        var seen = new System.Collections.Generic.List<string>();
        // Both events pass the button's type, so the log reads Close, and down must come before
        // click.
        button.OnMouseDownThis += t => seen.Add("down " + t);
        button.OnClickThis += t => seen.Add("click " + t);
        // Clicks the Close button's screen position; one full click gives one down and one click
        // event.
        Host.Click(new Vector2(890, 630));
        Assert.Equal(new[] { "down Close", "click Close" }, seen);
    }

    [Fact]
    public void J18_DeviceIdLabelAndDebugPanelHiddenWhileDragging()
    {
        StartInLobby(() =>
        {
            var canvas = GameObject.Find("MenuCanvas").transform;
            GameScene.MakeUI("DeviceId", canvas, new Vector2(0, 400), new Vector2(400, 40), typeof(Text), typeof(UserID));
            var panel = GameScene.MakeUI("Debug", canvas, new Vector2(-500, 0), new Vector2(100, 100), typeof(Test));
            var add = GameScene.MakeUI("AddStar", panel.transform, Vector2.zero, new Vector2(60, 60), typeof(Image), typeof(Button));
            add.GetComponent<Button>().onClick.AddPersistentListener(panel.GetComponent<Test>(), "AddStar");
        });
        var label = GameObject.Find("MenuCanvas").transform.Find("DeviceId").GetComponent<Text>();
        // UserID fills the label with a fixed prefix, spacing included, followed by
        // SystemInfo.deviceUniqueIdentifier.
        Assert.Equal("Device ID:     " + SystemInfo.deviceUniqueIdentifier, label.text);
        // Clicks AddStar on the debug panel: one star is added and the stars label updates to X1.
        Host.Click(new Vector2(140, 480));
        Assert.Equal(1, GameManager.Instance.StarsColected);
        Assert.Equal("X1", MenuCanvas.Instance.StarsAmmount.text);

        var debug = GameObject.Find("Debug");
        var cup = GameObject.Find("Cup");
        var p = Camera.main.WorldToScreenPoint(cup.transform.position);
        // Dragging the cup 30 pixels hides the debug panel while the press is held, and releasing
        // shows it again.
        Host.PressScreen(p);
        Host.PressScreen(p + new Vector3(30, 0));
        Assert.False(debug.activeSelf);
        Host.ReleaseScreen(p + new Vector3(30, 0));
        Assert.True(debug.activeSelf);
    }
}
