using System.Linq;
using UnityEngine;
using Xunit;
using Zalmera;
using Scene = Zalmera.Scene;
using Stance = Zalmera.CharController.StanceTypes;

public class CharacterTests
{
    static Vector2 Pixel(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    /// <summary>Presses at from, drags through the points, releases at the last.</summary>
    static void Drag(Vector3 from, params Vector3[] through)
    {
        Host.PressScreen(Pixel(from));
        foreach (var p in through) Host.PressScreen(Pixel(p));
        Host.ReleaseScreen(Pixel(through.Last()));
    }

    static void StartLobby(System.Action extra = null)
    {
        Host.StartGame(extra);
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Frames();
    }

    static Container Area(string name, TagName tag, Vector3 at) => GameScene.Container(name, GameObject.Find("World").transform, at, tag, new Vector2(2, 2));

    [Fact]
    public void J25_CharacterSitsOverAndInASittingAreaSleepsInABedStandsElsewhere()
    {
        StartLobby(() =>
        {
            Area("Chair", TagName.SittingArea, new Vector3(26, 3, 0));
            var bed = Area("Bed", TagName.SleepingArea, new Vector3(16, 10, 0));
            GameScene.Character("Dad", CharController.CharacterType.DAD, bed.transform, Vector3.zero, GameObject.Find("MenuPosition").transform);
        });
        var bride = GameObject.Find("Bride").GetComponent<CharController>();
        var dad = GameObject.Find("Dad").GetComponent<CharController>();
        Assert.Equal(Stance.SLEEPING, dad.CurrentStance);
        Assert.Equal(dad.Sleeping, dad.GetComponent<PickController>().MainSprite.sprite);
        Assert.Equal(dad.Hat.sleepOffset, dad.Hat.container.transform.localPosition);

        // She wears the dress, so the outfit follows her poses.
        Drag(new Vector3(18, 5, 0), new Vector3(15, 4, 0), new Vector3(12, 4, 0));
        var dress = GameObject.Find("Dress").GetComponent<ClothSetup>();
        Assert.True(dress.standingObject.obj.activeSelf);

        Host.PressScreen(Pixel(bride.transform.position));
        Host.PressScreen(Pixel(new Vector3(20, 3, 0)));
        Host.PressScreen(Pixel(new Vector3(26, 3, 0)));
        Assert.Equal(Stance.SITTING, bride.CurrentStance);
        Assert.Equal(bride.Sitting, bride.GetComponent<PickController>().MainSprite.sprite);
        var hand = bride.LeftHand.container.transform.localPosition;
        Assert.Equal(new Vector3(bride.LeftHand.sitOffset.x, bride.LeftHand.sitOffset.y, hand.z), hand);
        Assert.True(dress.sittingObject.obj.activeSelf);
        Host.ReleaseScreen(Pixel(new Vector3(26, 3, 0)));
        Assert.Equal("Chair", bride.transform.parent.name);
        Assert.Equal(Stance.SITTING, bride.CurrentStance);

        // Lifted off the chair and held over nothing, she stands with every slot back home.
        Host.PressScreen(Pixel(bride.transform.position));
        Host.PressScreen(Pixel(new Vector3(20, 9, 0)));
        Assert.Equal(Stance.STANDING, bride.CurrentStance);
        Assert.Equal(new Vector3(-1.2f, 0, 0), bride.LeftHand.container.transform.localPosition);
        Assert.Equal(new Vector3(0, 2, 0), bride.Hat.container.transform.localPosition);
        Assert.True(dress.standingObject.obj.activeSelf);

        // Over the bed she lies down, and in it she sleeps.
        Host.PressScreen(Pixel(new Vector3(16, 10, 0)));
        Assert.Equal(Stance.SLEEPING, bride.CurrentStance);
        Assert.True(dress.sleepingObject.obj.activeSelf);
    }
}
