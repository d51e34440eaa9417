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

public class HandsAndClothesTests
{
    static Vector2 Pixel(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    static void Drag(Vector3 from, params Vector3[] through)
    {
        Host.PressScreen(Pixel(from));
        foreach (var p in through) Host.PressScreen(Pixel(p));
        Host.ReleaseScreen(Pixel(through.Last()));
    }

    static Transform World => GameObject.Find("World").transform;

    static PickController Item(string name, Vector3 at, params TagName[] targets) => GameScene.Prop(name, World, at, targets);

    /// <summary>Bride (a mother) at (16, 9), the Groom (a father) at (24, 9).</summary>
    static void StartWithCouple(System.Action extra)
    {
        Host.StartGame(() =>
        {
            GameObject.Find("Bride").transform.position = new Vector3(16, 9, 0);
            GameScene.Character("Groom", CharController.CharacterType.DAD, World, new Vector3(24, 9, 0), GameObject.Find("MenuPosition").transform);
            extra();
        });
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Frames();
    }

    [Fact]
    public void J26_ItemsGoIntoHandsMouthAndHatBabiesStayOnlyWithMom()
    {
        StartWithCouple(() =>
        {
            var baby = GameScene.Character("Baby", CharController.CharacterType.BABYBOY, World, new Vector3(20, 3, 0), GameObject.Find("MenuPosition").transform);
            baby.visibilityPrefab = null;
            baby.GetComponent<PickController>().targetContainers.Add(new PickController.TargetContainer { tagName = TagName.CharHandR });
            Item("FlowerRose", new Vector3(12, 3, 0), TagName.CharHandL);
            Item("Lollipop", new Vector3(13, 3, 0), TagName.CharMouth);
            Item("Cap", new Vector3(14, 3, 0), GameScene.HatTag);
            var tray = Item("Tray", new Vector3(28, 3, 0), TagName.CharHandR);
            var holder = tray.gameObject.AddComponent<Holder>();
            holder.instantiatePos = GameScene.Make("TrayTop", tray.transform, new Vector3(0, 0.3f, 0)).transform;
            GameScene.Prop("Cookie", holder.instantiatePos, Vector3.zero);
        });
        var bride = GameObject.Find("Bride").GetComponent<CharController>();
        var groom = GameObject.Find("Groom").GetComponent<CharController>();

        Drag(new Vector3(12, 3, 0), new Vector3(14, 6, 0), new Vector3(14.8f, 9, 0));
        var flower = GameObject.Find("FlowerRose").transform;
        Assert.Same(bride.LeftHand.container.transform, flower.parent);
        Assert.Equal(25f, flower.eulerAngles.z, 1);

        Drag(new Vector3(13, 3, 0), new Vector3(15, 8, 0), new Vector3(16, 10.2f, 0));
        Assert.Same(bride.Mouth.container.transform, GameObject.Find("Lollipop").transform.parent);

        Drag(new Vector3(14, 3, 0), new Vector3(15, 8, 0), new Vector3(16, 11, 0));
        var cap = GameObject.Find("Cap").transform;
        Assert.Same(bride.Hat.container.transform, cap.parent);
        Assert.Contains("♪ Put on Hat", Host.Log);

        // Over and in the mother's right hand the baby tilts; the father drops him.
        var baby = GameObject.Find("Baby").GetComponent<CharController>();
        Host.PressScreen(Pixel(new Vector3(20, 3, 0)));
        Host.PressScreen(Pixel(new Vector3(17, 6, 0)));
        Host.PressScreen(Pixel(new Vector3(17.2f, 9, 0)));
        Assert.Equal(30f, baby.transform.eulerAngles.z, 1);
        Host.ReleaseScreen(Pixel(new Vector3(17.2f, 9, 0)));
        Assert.Same(bride.RightHand.container.transform, baby.transform.parent);
        Assert.Equal(30f, baby.transform.eulerAngles.z, 1);

        var at = baby.transform.position;
        Drag(at, new Vector3(22, 8, 0), new Vector3(25.2f, 9, 0));
        Assert.Null(baby.transform.parent);
        Assert.False(baby.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(0f, baby.transform.eulerAngles.z, 1);

        // A tray held out to the father hands over what is on it.
        Drag(new Vector3(28, 3, 0), new Vector3(26, 8, 0), new Vector3(25.2f, 9, 0));
        Host.Frames();
        Assert.Same(groom.RightHand.container.transform, GameObject.Find("Cookie").transform.parent);
        Assert.Null(GameObject.Find("Tray").transform.parent);
    }

    [Fact]
    public void J27_GarmentsAreWornInTheSizeForTheCharacterOthersFallFolded()
    {
        StartWithCouple(() =>
        {
            GameScene.Garment("Suit", World, new Vector3(12, 3, 0), CharController.CharacterType.MOM, CharController.CharacterType.DAD);
            GameScene.Garment("KidShirt", World, new Vector3(28, 3, 0), CharController.CharacterType.BOY);
        });
        var bride = GameObject.Find("Bride").GetComponent<CharController>();
        var groom = GameObject.Find("Groom").GetComponent<CharController>();
        var dress = GameObject.Find("Dress").GetComponent<ClothSetup>();
        var suit = GameObject.Find("Suit").GetComponent<ClothSetup>();

        Drag(new Vector3(18, 5, 0), new Vector3(17, 7, 0), new Vector3(16, 9, 0));
        Assert.Same(bride.Outfit.container.transform, dress.transform.parent);
        Assert.True(dress.standingObject.obj.activeSelf);
        Assert.Equal(0.93f, dress.transform.localScale.x, 3);
        Assert.Contains("♪ put on clothes - generic op1", Host.Log);

        // The suit replaces the dress, which falls folded.
        Drag(new Vector3(12, 3, 0), new Vector3(14, 7, 0), new Vector3(16, 9, 0));
        Assert.Same(bride.Outfit.container.transform, suit.transform.parent);
        Assert.Null(dress.transform.parent);
        Assert.True(dress.foldedObject.obj.activeSelf);
        float before = dress.transform.position.y;
        Host.Wait(0.5f);
        Assert.True(dress.transform.position.y < before);

        // On the father the dress is worn at full size.
        Drag(dress.transform.position, new Vector3(22, 8, 0), new Vector3(24, 9, 0));
        Assert.Same(groom.Outfit.container.transform, dress.transform.parent);
        Assert.Equal(1f, dress.transform.localScale.x, 3);

        // A child's shirt does not fit her: dropped and folded.
        var shirt = GameObject.Find("KidShirt").GetComponent<ClothSetup>();
        Drag(new Vector3(28, 3, 0), new Vector3(20, 8, 0), new Vector3(16, 9, 0));
        Assert.Null(shirt.transform.parent);
        Assert.True(shirt.foldedObject.obj.activeSelf);
        Assert.Same(suit.transform, bride.Outfit.container.transform.GetChild(0));

        // Released over nothing, a garment folds.
        Drag(shirt.transform.position, new Vector3(20, 12, 0));
        Assert.True(shirt.foldedObject.obj.activeSelf);
        Assert.False(shirt.hangedObject.obj.activeSelf);
    }
}
