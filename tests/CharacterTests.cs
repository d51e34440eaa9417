/*
 * Checks characters, their body slots and the wardrobe pieces by adding objects inside the game's
 * start callback, opening the lobby and then driving presses, drags and waits. Bride, Dress and
 * MenuPosition come with the started game and are only looked up by name. Groom, babies, props,
 * garments, rails and racks are added by each test's setup. The setup is always handed to
 * StartGame ahead of GoToScene and Frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;
using Zalmera;
using Scene = Zalmera.Scene;
using Stance = Zalmera.CharController.StanceTypes;

public class CharacterTests : GameTest
{

    /// <summary>
    /// The extra setup may be null here and is passed on to StartGame as given.
    /// </summary>
    static void StartLobby(System.Action extra = null)
    {
        Host.StartGame(extra);
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Frames();
    }

    /// <summary>
    /// Each area is a 2 by 2 container under World. The tests drop or hover characters at its
    /// centre.
    /// </summary>
    static Container Area(string name, TagName tag, Vector3 at) => GameScene.Container(name, GameObject.Find("World").transform, at, tag, new Vector2(2, 2));

    [Fact]
    public void J25_CharacterSitsOverAndInASittingAreaSleepsInABedStandsElsewhere()
    {
        StartLobby(() =>
        {
            Area("Chair", TagName.SittingArea, new Vector3(26, 3, 0));
            var bed = Area("Bed", TagName.SleepingArea, new Vector3(16, 10, 0));
            // Dad and Grandma are created inside a bed and a seat, so they start in the sleeping
            // and sitting stances before any input. Grandma is made as the MOM type.
            GameScene.Character("Dad", CharController.CharacterType.DAD, bed.transform, Vector3.zero, GameObject.Find("MenuPosition").transform);
            var seat = Area("Seat", TagName.SittingArea, new Vector3(30, 3, 0));
            GameScene.Character("Grandma", CharController.CharacterType.MOM, seat.transform, Vector3.zero, GameObject.Find("MenuPosition").transform);
        });
        var bride = GameObject.Find("Bride").GetComponent<CharController>();
        var dad = GameObject.Find("Dad").GetComponent<CharController>();
        Assert.Equal(Stance.SLEEPING, dad.CurrentStance);
        var grandma = GameObject.Find("Grandma").GetComponent<CharController>();
        Assert.Equal(Stance.SITTING, grandma.CurrentStance);
        Assert.Equal(grandma.Sitting, grandma.GetComponent<PickController>().MainSprite.sprite);
        Assert.Equal(dad.Sleeping, dad.GetComponent<PickController>().MainSprite.sprite);
        // A sleeping character's hat slot moves to the hat's sleepOffset.
        Assert.Equal(dad.Hat.sleepOffset, dad.Hat.container.transform.localPosition);

        // She wears the dress, so the outfit follows her poses.
        Drag(new Vector3(18, 5, 0), new Vector3(15, 4, 0), new Vector3(12, 4, 0));
        var dress = GameObject.Find("Dress").GetComponent<ClothSetup>();
        Assert.True(dress.standingObject.obj.activeSelf);

        // The Bride is moved over the chair at (26, 3) and is sitting before release. Her left
        // hand goes to sitOffset in x and y but keeps its own z, and the dress switches to its
        // sitting object.
        Host.PressScreen(Pixel(bride.transform.position));
        Host.PressScreen(Pixel(new Vector3(20, 3, 0)));
        Host.PressScreen(Pixel(new Vector3(26, 3, 0)));
        Assert.Equal(Stance.SITTING, bride.CurrentStance);
        Assert.Equal(bride.Sitting, bride.GetComponent<PickController>().MainSprite.sprite);
        var hand = bride.LeftHand.container.transform.localPosition;
        Assert.Equal(new Vector3(bride.LeftHand.sitOffset.x, bride.LeftHand.sitOffset.y, hand.z), hand);
        Assert.True(dress.sittingObject.obj.activeSelf);
        Host.ReleaseScreen(Pixel(new Vector3(26, 3, 0)));
        // After release she is a child of Chair and stays sitting.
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

public class HandsAndClothesTests : GameTest
{

    /// <summary>
    /// A prop under World that accepts the given target tags. Passing no tags gives a prop with
    /// none.
    /// </summary>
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
            // The baby gets an extra CharHandR target so that it can be put into a right hand.
            baby.visibilityPrefab = null;
            baby.GetComponent<PickController>().targetContainers.Add(new PickController.TargetContainer { tagName = TagName.CharHandR });
            Item("FlowerRose", new Vector3(12, 3, 0), TagName.CharHandL);
            Item("Lollipop", new Vector3(13, 3, 0), TagName.CharMouth);
            Item("Cap", new Vector3(14, 3, 0), GameScene.HatTag);
            var tray = Item("Tray", new Vector3(28, 3, 0), TagName.CharHandR);
            var holder = tray.gameObject.AddComponent<Holder>();
            // The cookie starts as a child of TrayTop. J26 expects a tray held out to the Groom to
            // hand the cookie over.
            holder.instantiatePos = GameScene.Make("TrayTop", tray.transform, new Vector3(0, 0.3f, 0)).transform;
            GameScene.Prop("Cookie", holder.instantiatePos, Vector3.zero);
        });
        var bride = GameObject.Find("Bride").GetComponent<CharController>();
        var groom = GameObject.Find("Groom").GetComponent<CharController>();

        // The Bride is at x 16 and a standing left hand sits at local x -1.2, so the flower is
        // dropped at x 14.8, y 9. It ends up in her left hand turned 25 degrees.
        Drag(new Vector3(12, 3, 0), new Vector3(14, 6, 0), new Vector3(14.8f, 9, 0));
        var flower = GameObject.Find("FlowerRose").transform;
        Assert.Same(bride.LeftHand.container.transform, flower.parent);
        Assert.Equal(25f, flower.eulerAngles.z, 1);

        Drag(new Vector3(13, 3, 0), new Vector3(15, 8, 0), new Vector3(16, 10.2f, 0));
        Assert.Same(bride.Mouth.container.transform, GameObject.Find("Lollipop").transform.parent);

        // With the hat slot at local (0, 2, 0) and the Bride at y 9, the cap is dropped at (16,
        // 11).
        Drag(new Vector3(14, 3, 0), new Vector3(15, 8, 0), new Vector3(16, 11, 0));
        var cap = GameObject.Find("Cap").transform;
        Assert.Same(bride.Hat.container.transform, cap.parent);
        Assert.Contains("♪ Put on Hat", Host.Log);

        // Over and in the mother's right hand the baby tilts; the father drops him.
        var baby = GameObject.Find("Baby").GetComponent<CharController>();
        // Hovering over (17.2, 9), the mother's right hand, tilts the baby 30 degrees before
        // release. The tilt stays after the baby is placed.
        Host.PressScreen(Pixel(new Vector3(20, 3, 0)));
        Host.PressScreen(Pixel(new Vector3(17, 6, 0)));
        Host.PressScreen(Pixel(new Vector3(17.2f, 9, 0)));
        Assert.Equal(30f, baby.transform.eulerAngles.z, 1);
        Host.ReleaseScreen(Pixel(new Vector3(17.2f, 9, 0)));
        Assert.Same(bride.RightHand.container.transform, baby.transform.parent);
        Assert.Equal(30f, baby.transform.eulerAngles.z, 1);

        var at = baby.transform.position;
        // At (25.2, 9), 1.2 to the right of the Groom at x 24, the baby is refused. It has no
        // parent, is no longer kinematic so it falls, and its tilt is back to 0.
        Drag(at, new Vector3(22, 8, 0), new Vector3(25.2f, 9, 0));
        Assert.Null(baby.transform.parent);
        Assert.False(baby.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(0f, baby.transform.eulerAngles.z, 1);

        // A tray held out to the father hands over what is on it.
        Drag(new Vector3(28, 3, 0), new Vector3(26, 8, 0), new Vector3(25.2f, 9, 0));
        // The extra frame gives the tray's hand-over time to run before the cookie's parent is
        // checked.
        Host.Frames();
        Assert.Same(groom.RightHand.container.transform, GameObject.Find("Cookie").transform.parent);
        Assert.Null(GameObject.Find("Tray").transform.parent);
    }

    [Fact]
    public void J27_GarmentsAreWornInTheSizeForTheCharacterOthersFallFolded()
    {
        StartWithCouple(() =>
        {
            // The suit fits both MOM and DAD, the shirt only BOY and the apron only MOM.
            GameScene.Garment("Suit", World, new Vector3(12, 3, 0), CharController.CharacterType.MOM, CharController.CharacterType.DAD);
            GameScene.Garment("KidShirt", World, new Vector3(28, 3, 0), CharController.CharacterType.BOY);
            GameScene.Garment("Apron", World, new Vector3(30, 3, 0), CharController.CharacterType.MOM);
            // The mannequin cannot be moved, and its outfit slot takes any garment.
            var mannequin = GameScene.Prop("Mannequin", World, new Vector3(27, 13, 0));
            mannequin.disableMove = true;
            var slot = GameScene.Container("Mannequin Outfit", mannequin.transform, Vector3.zero, GameScene.OutfitTag, new Vector2(1.5f, 2));
            slot.AcceptMultipleObj = true;
            slot.gameObject.AddComponent<SpriteRenderer>().sprite = GameScene.Sprite("mannequin slot");
            slot.gameObject.AddComponent<Clothing>();
        });
        var bride = GameObject.Find("Bride").GetComponent<CharController>();
        var groom = GameObject.Find("Groom").GetComponent<CharController>();
        var dress = GameObject.Find("Dress").GetComponent<ClothSetup>();
        var suit = GameObject.Find("Suit").GetComponent<ClothSetup>();

        // On the Bride the dress is expected at x scale 0.93. J27 later expects 1 on the Groom.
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
        // A dropped garment keeps falling, so its height is lower half a second later.
        float before = dress.transform.position.y;
        Host.Wait(0.5f);
        Assert.True(dress.transform.position.y < before);

        // On the father the dress is worn at full size.
        Drag(dress.transform.position, new Vector3(22, 8, 0), new Vector3(24, 9, 0));
        Assert.Same(groom.Outfit.container.transform, dress.transform.parent);
        Assert.Equal(1f, dress.transform.localScale.x, 3);

        // A child's shirt does not fit her: dropped and folded.
        var shirt = GameObject.Find("KidShirt").GetComponent<ClothSetup>();
        // The shirt does not fit the Bride. It falls folded, and the suit stays her outfit's first
        // child.
        Drag(new Vector3(28, 3, 0), new Vector3(20, 8, 0), new Vector3(16, 9, 0));
        Assert.Null(shirt.transform.parent);
        Assert.True(shirt.foldedObject.obj.activeSelf);
        Assert.Same(suit.transform, bride.Outfit.container.transform.GetChild(0));

        // Released over nothing, a garment folds.
        Drag(shirt.transform.position, new Vector3(20, 12, 0));
        Assert.True(shirt.foldedObject.obj.activeSelf);
        Assert.False(shirt.hangedObject.obj.activeSelf);

        // A mannequin takes any garment; the next one it is given puts the first off.
        var mannequin = GameObject.Find("Mannequin Outfit").transform;
        Drag(shirt.transform.position, new Vector3(24, 12, 0), new Vector3(27, 13, 0));
        Assert.Same(mannequin, shirt.transform.parent);
        // The slot accepts several objects, yet after the apron arrives it holds one child. The
        // shirt is put off and folds.
        Drag(new Vector3(30, 3, 0), new Vector3(28, 8, 0), new Vector3(27, 13, 0));
        Assert.Equal("Apron", mannequin.GetChild(0).name);
        Assert.Equal(1, mannequin.childCount);
        Assert.True(shirt.foldedObject.obj.activeSelf);
    }
}

public class WardrobeTests : GameTest
{

    [Fact]
    public void J28_GarmentSnapsToTheRailWhileDraggedAndHangsSortedAlongIt()
    {
        Host.StartGame(() =>
        {
            // The rail ends sit at world x 24 and 28, with orders 10 and 20. The jacket hung at x
            // 27 is expected to get order 17.
            var rail = GameScene.Make("Rail", World, new Vector3(26, 11, 0)).AddComponent<ItemSupport>();
            rail.start = GameScene.Make("RailStart", rail.transform, new Vector3(-2, 0, 0)).transform;
            rail.end = GameScene.Make("RailEnd", rail.transform, new Vector3(2, 0, 0)).transform;
            rail.start_order = 10;
            rail.end_order = 20;
            var jacket = GameScene.Garment("Jacket", World, new Vector3(25, 11, 0), CharController.CharacterType.DAD);
            // The jacket starts at (25, 11) on the rail. After loading it is a child of Rail and
            // hanged, without playing the put-back sound.
            jacket.gameObject.AddComponent<SnapToSupport>();
        });
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Frames();
        var jacket = GameObject.Find("Jacket").GetComponent<ClothSetup>();
        Assert.Equal("Rail", jacket.transform.parent.name);
        Assert.True(jacket.hangedObject.obj.activeSelf);
        Assert.DoesNotContain("♪ put outfit hanger back to closet", Host.Log);

        // Taken off the rail and dropped away from it, it folds.
        // A hanged garment is taken by its hanger.
        Host.PressScreen(Pixel(new Vector3(25, 11.8f, 0)));
        Assert.Contains("♪ take outfit hanger from closet", Host.Log);
        Host.PressScreen(Pixel(new Vector3(20, 12, 0)));
        Host.ReleaseScreen(Pixel(new Vector3(20, 12, 0)));
        Assert.Null(jacket.transform.parent);
        Assert.True(jacket.foldedObject.obj.activeSelf);

        // Dragged near the rail it snaps onto it, and hangs there sorted by its place.
        Host.PressScreen(Pixel(jacket.transform.position));
        // The finger is held at (27, 11.3) for two presses. The jacket snaps to the rail's height
        // of 11 while keeping x 27, and releasing there hangs it kinematic on Rail.
        Host.PressScreen(Pixel(new Vector3(27, 11.3f, 0)));
        Host.PressScreen(Pixel(new Vector3(27, 11.3f, 0)));
        Assert.Equal(27f, jacket.transform.position.x, 2);
        Assert.Equal(11f, jacket.transform.position.y, 2);
        Host.ReleaseScreen(Pixel(new Vector3(27, 11.3f, 0)));
        Assert.Equal("Rail", jacket.transform.parent.name);
        Assert.True(jacket.hangedObject.obj.activeSelf);
        Assert.Equal(17, jacket.hangedObject.renderer.sortingOrder);
        Assert.True(jacket.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Contains("♪ put outfit hanger back to closet", Host.Log);
    }

    /// <summary>
    /// Builds a carousel rack whose Big, Medium and Small slots sit at x -2, 0 and 2, with the Hat
    /// slot at (0, 2). Each slot has an unlock button 1.5 below it, and each curtain side has three
    /// objects. Each circle holds three DAD garment prefabs, and only the first circle gets a hat
    /// prefab.
    /// </summary>
    static ClothesShow Rack(string name, Vector3 at, int circles, bool lockFirstBig)
    {
        var rack = GameScene.Make(name, World, at);
        Transform Slot(string slot, float x)
        {
            var c = GameScene.Container(name + " " + slot, rack.transform, new Vector3(x, 0, 0), (TagName)20, new Vector2(1.5f, 2));
            return c.transform;
        }
        var show = rack.AddComponent<ClothesShow>();
        show.big = Slot("Big", -2);
        show.medium = Slot("Medium", 0);
        show.small = Slot("Small", 2);
        show.hat = Slot("Hat", 0);
        show.hat.localPosition = new Vector3(0, 2, 0);
        show.Big_Button = GameScene.Make(name + " BigUnlock", rack.transform, new Vector3(-2, -1.5f, 0));
        show.Medium_Button = GameScene.Make(name + " MediumUnlock", rack.transform, new Vector3(0, -1.5f, 0));
        show.Small_Button = GameScene.Make(name + " SmallUnlock", rack.transform, new Vector3(2, -1.5f, 0));
        ClothesShow.Curtain Curtain(string side) => new ClothesShow.Curtain { Objects = Enumerable.Range(0, 3).Select(i => GameScene.Make(name + " " + side + i, rack.transform, Vector3.zero)).ToArray() };
        show.right = Curtain("Right");
        show.left = Curtain("Left");
        for (int i = 0; i < circles; i++)
        {
            GameObject Piece(string size)
            {
                var g = GameScene.Garment(name + " " + size + i, null, Vector3.zero, CharController.CharacterType.DAD).gameObject;
                // Only the first circle's Big piece is locked, and only when lockFirstBig is true.
                // Every other piece is unlocked.
                g.GetComponent<MenuLockItem>().IsLocked = lockFirstBig && i == 0 && size == "Big";
                return Engine.AsPrefab(g);
            }
            var circle = new ClothesShow.DummyCircle { big = Piece("Big"), medium = Piece("Medium"), small = Piece("Small") };
            if (i == 0)
            {
                var hat = GameScene.Prop(name + " Hat", null, Vector3.zero);
                hat.gameObject.AddComponent<HatController>();
                circle.HatPlace = Engine.AsPrefab(hat.gameObject);
            }
            show.Clothes.Add(circle);
        }
        return show;
    }

    [Fact]
    public void J29_CarouselSwapsCirclesBehindTheCurtainsLockedGarmentsStayAndPickedHatsLeave()
    {
        Host.StartGame(() =>
        {
            // Boys gets two circles with the first Big locked, and Girls gets one circle with
            // nothing locked. The three UI buttons call the Boys rack's Next, Previous and
            // UnlockBig by method name.
            var unlock = GameScene.Make("ClothesUnlock", null, Vector3.zero).AddComponent<ClothesUnlock>();
            unlock.boys = Rack("Boys", new Vector3(20, 10, 0), 2, true);
            unlock.girls = Rack("Girls", new Vector3(60, 10, 0), 1, false);
            var canvas = GameObject.Find("MenuCanvas").transform;
            var next = GameScene.MakeUI("NextButton", canvas, new Vector2(500, 200), new Vector2(80, 80), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
            next.GetComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener(unlock.boys, "Next");
            var prev = GameScene.MakeUI("PreviousButton", canvas, new Vector2(-500, 200), new Vector2(80, 80), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
            prev.GetComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener(unlock.boys, "Previous");
            var unlockBig = GameScene.MakeUI("UnlockBigButton", canvas, new Vector2(500, 0), new Vector2(80, 80), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
            unlockBig.GetComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener(unlock.boys, "UnlockBig");
            GameScene.Garment("Locked Coat", World, new Vector3(30, 5, 0), CharController.CharacterType.DAD).GetComponent<MenuLockItem>().IsLocked = true;
        });
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Frames(4);
        var boys = ClothesUnlock.Instance.boys;
        // After four frames, circle 0 is on show with its hat. Only the Big unlock button is at
        // full scale, since only that garment is locked.
        var big0 = boys.big.GetChild(0).gameObject;
        Assert.Equal("Boys Big0(Clone)", big0.name);
        Assert.True(big0.GetComponent<ClothSetup>().hangedObject.obj.activeSelf);
        Assert.Equal(Vector3.one, boys.Big_Button.transform.localScale);
        Assert.Equal(Vector3.zero, boys.Medium_Button.transform.localScale);
        Assert.Equal("Boys Hat(Clone)", boys.hat.GetChild(0).name);

        // The locked garment cannot be taken; its button asks the parental gate.
        Host.PressScreen(Pixel(boys.big.position));
        Assert.Null(InputManager.Instance.TopMost);
        Host.ReleaseScreen(Pixel(boys.big.position));
        // Each click pixel is a button's anchored position plus (640, 480). UnlockBig at (500, 0)
        // gives (1140, 480), Next at (500, 200) gives (1140, 680) and Previous at (-500, 200)
        // gives (140, 680).
        Host.Click(new Vector2(1140, 480));
        Assert.Contains("User want to unlock:Boys Big0(Clone)", Host.Log);
        Assert.Equal(Vector3.one, MaturityTest.Instance.transform.localScale);

        // Next closes the curtains, swaps to the second circle and opens them again.
        Host.Click(new Vector2(1140, 680));
        Host.Wait(0.5f);
        Assert.True(boys.right.Objects[2].activeSelf);
        Assert.Equal(1, boys.Current);
        Assert.Equal("Boys Big1(Clone)", boys.big.GetChild(0).name);
        Assert.Equal(-100f, big0.transform.position.y, 2);
        Assert.Equal(0, boys.hat.childCount);
        Host.Wait(0.5f);
        Assert.True(boys.right.Objects[0].activeSelf);
        Assert.Equal(Vector3.zero, boys.Big_Button.transform.localScale);

        // Back on the first circle a picked hat leaves the rack for good.
        Host.Click(new Vector2(140, 680));
        Host.Wait(1f);
        var hat = boys.hat.GetChild(0);
        // The hat is taken and dropped away. Its circle's HatPlace becomes null, so leaving circle
        // 0 and coming back leaves the hat slot empty.
        Host.PressScreen(Pixel(hat.position));
        Host.PressScreen(Pixel(new Vector3(14, 12, 0)));
        Host.ReleaseScreen(Pixel(new Vector3(14, 12, 0)));
        Assert.Null(boys.Clothes[0].HatPlace);
        Host.Click(new Vector2(1140, 680));
        Host.Wait(1f);
        Host.Click(new Vector2(140, 680));
        Host.Wait(1f);
        Assert.Equal(0, boys.hat.childCount);

        // With the gate answered, a garment given to the rack fills the slot the player emptied,
        // with its own lock.
        Host.Click(Host.Center(GameObject.Find("AnswerA").transform));
        var medium0 = boys.medium.GetChild(0);
        Host.PressScreen(Pixel(medium0.position + new Vector3(0, 0.8f, 0)));
        Host.PressScreen(Pixel(new Vector3(16, 12, 0)));
        Host.ReleaseScreen(Pixel(new Vector3(16, 12, 0)));
        var coat = GameObject.Find("Locked Coat");
        boys.Add(1, coat);
        Assert.Same(coat.transform, boys.medium.GetChild(0));
        Assert.Equal(Vector3.one, boys.Medium_Button.transform.localScale);
    }
}
