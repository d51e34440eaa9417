/*
 * Scenario tests for interactive props: gift wrapping, the limo, sliding doors and drawers, a
 * frame door that shuts a guest in, a bill printer and the elevator. Each test builds its props in
 * the callback passed to StartAt or Host.StartGame, so they exist before the location starts. It
 * then drives taps, drags and waits through Host and checks positions, parents, active flags,
 * collider states and log lines. Values set in the callback are in place when the components
 * start, which is why several checks hold before the first touch. Tags are cast from numbers where
 * a container and the prop dropped into it share the same value.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host;
using Zalmera;
using Scene = Zalmera.Scene;

public class HouseTests : GameTest
{
    /// <summary>
    /// Builds a prop marked disableMove; the tests only tap these, as doors, buttons and switches.
    /// </summary>
    static PickController Fixed(string name, Vector3 at)
    {
        var pc = GameScene.Prop(name, World, at);
        pc.disableMove = true;
        return pc;
    }


    [Fact]
    public void J36_ItemInTheGiftBoxIsWrappedAndUnwrapsWhenHeldStill()
    {
        StartAt(Scene.Type.Ceremony, 170, 200, () =>
        {
            var box = GameScene.Container("GiftBox", World, new Vector3(180, 5, 0), (TagName)24, new Vector2(2, 2));
            // The gift box hands wrapped items on to the gift pile, which accepts more than one.
            box.gameObject.AddComponent<Gift>().MoveContainer = GameScene.Container("GiftPile", World, new Vector3(186, 5, 0), (TagName)25, new Vector2(2, 2));
            box.GetComponent<Gift>().MoveContainer.AcceptMultipleObj = true;
            // Turns a fresh prop carrying a WrappedGift into a prefab for GiftItem to copy; its
            // clip is the wrap sound.
            GameObject Wrapped(string n)
            {
                var w = GameScene.Prop(n, null, Vector3.zero);
                w.gameObject.AddComponent<WrappedGift>().clip = Resources.Load<AudioClip>("wrap gift");
                return Engine.AsPrefab(w.gameObject);
            }
            // The teddy shares tag 24 with the gift box, so it can be dropped into it.
            var teddy = GameScene.Prop("Teddy", World, new Vector3(175, 3, 0), (TagName)24);
            teddy.gameObject.AddComponent<GiftItem>().prefab = Wrapped("WrappedTeddy");
            var doll = GameScene.Prop("Doll", World, new Vector3(192, 3, 0));
            var auto = doll.gameObject.AddComponent<GiftItem>();
            auto.prefab = Wrapped("WrappedDoll");
            // AutoWrap makes the doll wrap itself at start without being dragged.
            auto.AutoWrap = true;
        });
        // Auto-wrapped at start, silently.
        Assert.False(GameObject.Find("World").transform.Find("Doll").gameObject.activeSelf);
        Assert.Equal(new Vector3(192, 3, 0), GameObject.Find("WrappedDoll(Clone)").transform.position);

        var teddy = GameObject.Find("Teddy");
        // Dropping the teddy into the box hides it and puts its wrapped copy in the gift pile,
        // with one wrap sound.
        Drag(new Vector3(175, 3, 0), new Vector3(178, 4, 0), new Vector3(180, 5, 0));
        Host.Frames();
        Assert.False(teddy.activeSelf);
        var wrapped = GameObject.Find("WrappedTeddy(Clone)");
        Assert.Equal("GiftPile", wrapped.transform.parent.name);
        Assert.Equal(1, Host.Count("♪ wrap gift"));

        // Held still while dragged for 1.4 s, it unwraps.
        var at = wrapped.transform.position;
        // The wrapped gift is picked up, moved 2 units, then held at that point.
        Host.PressScreen(Pixel(at));
        Host.PressScreen(Pixel(at + new Vector3(2, 2, 0)));
        for (int i = 0; i < 80; i++) Host.PressScreen(Pixel(at + new Vector3(2, 2, 0)));
        // After 80 held presses the gift is still wrapped; within the next 10 it unwraps.
        Assert.DoesNotContain("♪ unwrap_gift", Host.Log);
        for (int i = 0; i < 10; i++) Host.PressScreen(Pixel(at + new Vector3(2, 2, 0)));
        Assert.Contains("♪ unwrap_gift", Host.Log);
        // Unwrapping shows the teddy again at the wrapped gift's position.
        Assert.True(teddy.activeSelf);
        Assert.Equal(wrapped.transform.position, teddy.transform.position);
        Host.ReleaseScreen(Pixel(at + new Vector3(2, 2, 0)));
        // After release and two frames the wrapped copy is gone and input is no longer disabled.
        Host.Frames(2);
        Assert.False(wrapped.activeSelf);
        Assert.False(InputManager.Instance.Disable);
    }

    [Fact]
    public void J37_LimoComesAndGoesCharactersSitInItAndOnlyTheLastShows()
    {
        StartAt(Scene.Type.Ceremony, 170, 200, () =>
        {
            // LimoCar holds the seats and the door; on its trips the car starts at LimoFrom, stops
            // at LimoStop (the car's own starting point) and leaves towards LimoTo.
            var limo = GameScene.Make("LimoCar", World, new Vector3(185, 4, 0));
            var seats = GameScene.Container("Seats", limo.transform, new Vector3(0, 1, 0), TagName.SittingArea, new Vector2(3, 2));
            // The seats accept several occupants, but only the last one seated is shown.
            seats.AcceptMultipleObj = true;
            var door = Fixed("LimoDoor", new Vector3(188, 5, 0));
            door.transform.SetParent(limo.transform, true);
            var sd = door.gameObject.AddComponent<SimpleDoor>();
            sd.obj = new[] { Shown("DoorClosed", door.transform, Vector3.zero), Shown("DoorOpen", door.transform, Vector3.zero) };
            // Only the closed door sprite is active at start.
            sd.obj[1].SetActive(false);
            sd.speed = 0.1f;
            var aunt = GameScene.Character("Aunt", CharController.CharacterType.TEENGIRL, World, new Vector3(195, 10, 0), GameObject.Find("MenuPosition").transform);
            // The aunt starts locked and is listed in PushInLimo, so by the first check she is
            // seated in the limo and unlocked.
            aunt.GetComponent<MenuLockItem>().IsLocked = true;
            GameScene.Character("Groom", CharController.CharacterType.DAD, World, new Vector3(178, 9, 0), GameObject.Find("MenuPosition").transform);
            var button = Fixed("LimoButton", new Vector3(174, 12, 0)).gameObject.AddComponent<Limo>();
            button.LimoObject = limo;
            button.con = seats;
            button.limo_door = sd;
            button.Target = GameScene.Make("LimoStop", World, new Vector3(185, 4, 0)).transform;
            button.StartLimo = GameScene.Make("LimoFrom", World, new Vector3(165, 4, 0)).transform;
            button.StopLimo = GameScene.Make("LimoTo", World, new Vector3(205, 4, 0)).transform;
            button.wheel1 = GameScene.Make("Wheel1", limo.transform, new Vector3(-1, -0.5f, 0)).transform;
            button.wheel2 = GameScene.Make("Wheel2", limo.transform, new Vector3(1, -0.5f, 0)).transform;
            button.greenButton = GameScene.Make("GreenLight", World, new Vector3(174, 13, 0));
            button.box = GameScene.Make("Curb", World, new Vector3(185, 2, 0), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
            button.box2 = GameScene.Make("Curb2", World, new Vector3(185, 2, 0), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
            button.PushInLimo = new[] { aunt };
            // The bouquet carries the SittingArea tag, so it can be put on the seats.
            GameScene.Prop("Bouquet", World, new Vector3(192, 8, 0), TagName.SittingArea);
        });
        var limo = GameObject.Find("World").transform.Find("LimoCar").gameObject;
        // The path shows the aunt was moved into the seats at start.
        var aunt = GameObject.Find("World").transform.Find("LimoCar/Seats/Aunt");
        Assert.False(limo.activeSelf);
        Assert.NotNull(aunt);
        Assert.False(aunt.GetComponent<MenuLockItem>().IsLocked);
        Assert.Equal(CharController.StanceTypes.SITTING, aunt.GetComponent<CharController>().CurrentStance);

        // Calling the limo shows it and turns the green light off until it arrives.
        Tap(new Vector3(174, 12, 0));
        Assert.Contains("♪ limo button pressed - call limo", Host.Log);
        Assert.True(limo.activeSelf);
        Assert.False(GameObject.Find("World").transform.Find("GreenLight").gameObject.activeSelf);
        // After 1.8 s the car has stopped at (185, 4) and the light is back on.
        Host.Wait(1.8f);
        Assert.Equal(new Vector3(185, 4, 0), limo.transform.position);
        Assert.True(GameObject.Find("GreenLight").activeSelf);

        var groom = GameObject.Find("Groom").GetComponent<CharController>();
        // The groom dropped on the seats sits down, his hat container is hidden and the aunt
        // seated before him is hidden.
        Drag(new Vector3(178, 9, 0), new Vector3(182, 7, 0), new Vector3(185, 5, 0));
        Assert.Equal("Seats", groom.transform.parent.name);
        Assert.Equal(CharController.StanceTypes.SITTING, groom.CurrentStance);
        Assert.False(groom.Hat.container.gameObject.activeSelf);
        Assert.False(aunt.gameObject.activeSelf);

        // A bouquet put on the seats and taken off again leaves the groom seated.
        var bouquet = GameObject.Find("Bouquet").transform;
        Drag(new Vector3(192, 8, 0), new Vector3(189, 6, 0), new Vector3(186.5f, 5.5f, 0));
        Assert.Equal("Seats", bouquet.parent.name);
        // Dragging the bouquet off again leaves it unparented.
        Drag(new Vector3(186.5f, 5.5f, 0), new Vector3(190, 9, 0));
        Assert.Null(bouquet.parent);
        Assert.True(groom.gameObject.activeSelf);

        // Door opened, then the limo sent away closes it and drives off.
        Tap(new Vector3(188, 5, 0));
        // Tapping the limo door and waiting 0.3 s shows its open sprite.
        Host.Wait(0.3f);
        Assert.True(limo.transform.Find("LimoDoor/DoorOpen").gameObject.activeSelf);
        // Sending the limo away first closes the door; 1.6 s later the car is gone.
        Tap(new Vector3(174, 12, 0));
        Assert.Contains("♪ limo button pressed - send limo away", Host.Log);
        Host.Wait(0.3f);
        Assert.True(limo.transform.Find("LimoDoor/DoorClosed").gameObject.activeSelf);
        Host.Wait(1.6f);
        Assert.False(limo.activeSelf);
    }

    [Fact]
    public void J38_SlidingDoorsWithPartnerDrawersAndFrameDoorsThatLockCharactersIn()
    {
        StartAt(Scene.Type.Ceremony, 170, 200, () =>
        {
            var chime = GameScene.Make("Chime", World, Vector3.zero).AddComponent<AudioHelper>();
            chime.clip = Resources.Load<AudioClip>("door chime");
            var left = Fixed("LeftDoor", new Vector3(176, 6, 0)).gameObject.AddComponent<Door>();
            var right = Fixed("RightDoor", new Vector3(178, 6, 0)).gameObject.AddComponent<Door>();
            // Both doors slide 1 unit and name each other as partner; only the left one gets a
            // stop collider, a wall to switch and a close sound.
            left.dist = right.dist = 1;
            left.InteractWithOther = right;
            right.InteractWithOther = left;
            left.otherDoor = GameScene.Make("DoorStop", World, new Vector3(177, 3, 0), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
            left.disableList = new[] { GameScene.Make("Wall", World, new Vector3(177, 8, 0), typeof(EdgeCollider2D)) };
            // The chime is hooked to the left door's onClose event.
            left.onClose.AddPersistentListener(chime, "Play");
            var drawer = Fixed("Drawer", new Vector3(184, 4, 0)).gameObject.AddComponent<Door>();
            // Direction and vector make the drawer move down by 0.8 instead of sideways.
            drawer.Direction = true;
            drawer.dist = 1;
            drawer.vector = new Vector3(0, -0.8f, 0);

            var frame = Fixed("FrameDoor", new Vector3(192, 6, 0));
            var sd = frame.gameObject.AddComponent<SimpleDoor>();
            sd.obj = new[] { Shown("FrameClosed", frame.transform, Vector3.zero), Shown("FrameHalf", frame.transform, Vector3.zero), Shown("FrameOpen", frame.transform, Vector3.zero) };
            sd.obj[1].SetActive(false);
            sd.obj[2].SetActive(false);
            sd.speed = 0.1f;
            // When open, the frame door's collider shrinks to 0.3 by 1 and shifts 0.5 left: with
            // the frame at x 192 it is centred at 191.5.
            sd.open_size = new Vector2(0.3f, 1);
            sd.open_offset = new Vector2(-0.5f, 0);
            var room = GameScene.Make("Room", World, new Vector3(194, 4, 0));
            // The room forces sort order 5 and is the frame door's DisableBox, so the guest placed
            // in it is shut in.
            room.AddComponent<OverriderSortOrder>().sortOrder = 5;
            sd.DisableBox = room;
            GameScene.Character("Guest", CharController.CharacterType.GIRL, room.transform, Vector3.zero, GameObject.Find("MenuPosition").transform).visibilityPrefab = null;
        });
        var left = GameObject.Find("LeftDoor").transform;
        var right = GameObject.Find("RightDoor").transform;
        // Tapping the left door plays the chime once, enables the wall and disables the stop
        // collider.
        Tap(new Vector3(176, 6, 0));
        Assert.Equal(1, Host.Count("♪ door chime"));
        Assert.True(GameObject.Find("Wall").GetComponent<EdgeCollider2D>().enabled);
        Assert.False(GameObject.Find("DoorStop").GetComponent<BoxCollider2D>().enabled);
        Host.Wait(0.3f);
        // Both doors moved by dist 1: 176 to 177 and 178 to 179.
        Assert.Equal(177f, left.position.x, 2);
        Assert.Equal(179f, right.position.x, 2);
        // The partner shares the state: tapping it slides both back.
        Tap(new Vector3(179, 6, 0));
        Host.Wait(0.3f);
        Assert.Equal(176f, left.position.x, 2);
        Assert.Equal(178f, right.position.x, 2);

        var drawer = GameObject.Find("Drawer").transform;
        Tap(new Vector3(184, 4, 0));
        Host.Wait(0.3f);
        // The drawer at y 4 moved by -0.8 ends at 3.2.
        Assert.Equal(3.2f, drawer.position.y, 2);

        // The guest behind the frame door is locked in a second after start, freed when it opens.
        var guest = GameObject.Find("Guest");
        var frame = GameObject.Find("FrameDoor");
        // Shut in, the guest has its controller and collider off, and its sprite uses the room's
        // order 5.
        Assert.False(guest.GetComponent<CharController>().enabled);
        Assert.False(guest.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(5, guest.GetComponent<SpriteRenderer>().sortingOrder);
        Drag(new Vector3(194, 4, 0), new Vector3(186, 4, 0));
        // A drag starting on the guest leaves it in place.
        Assert.Equal(new Vector3(194, 4, 0), guest.transform.position);
        Tap(new Vector3(192, 6, 0));
        // The frame's collider is off while the door is moving.
        Assert.False(frame.GetComponent<BoxCollider2D>().enabled);
        Host.Wait(0.4f);
        // After 0.4 s the door is fully open: the smaller collider is back on, the guest's
        // collider is on and its disable stack is empty.
        Assert.True(frame.transform.Find("FrameOpen").gameObject.activeSelf);
        Assert.False(frame.transform.Find("FrameHalf").gameObject.activeSelf);
        Assert.Equal(new Vector2(0.3f, 1), frame.GetComponent<BoxCollider2D>().size);
        Assert.True(frame.GetComponent<BoxCollider2D>().enabled);
        Assert.True(guest.GetComponent<BoxCollider2D>().enabled);
        Assert.Empty(guest.GetComponent<CharController>().disableStack);
        // Tapping the open collider's centre closes the door; the guest is shut in again at once,
        // and after 0.4 s the collider is back to 1 by 1.
        Tap(new Vector3(191.5f, 6, 0));
        Assert.False(guest.GetComponent<BoxCollider2D>().enabled);
        Host.Wait(0.4f);
        Assert.True(frame.transform.Find("FrameClosed").gameObject.activeSelf);
        Assert.Equal(Vector2.one, frame.GetComponent<BoxCollider2D>().size);
    }

    [Fact]
    public void J40_PrintingShowsAnAmountAndSlidesABillOut()
    {
        StartAt(Scene.Type.Ceremony, 170, 200, () =>
        {
            // The printer is a container with tag 26; the bill prefab starts with its collider
            // off.
            var printer = GameScene.Container("Printer", World, new Vector3(185, 6, 0), (TagName)26, new Vector2(1, 1));
            var handler = printer.gameObject.AddComponent<BillHandler>();
            var bill = GameScene.Prop("Bill", null, Vector3.zero);
            bill.gameObject.AddComponent<Bill>();
            bill.GetComponent<BoxCollider2D>().enabled = false;
            handler.prefab = Engine.AsPrefab(bill.gameObject);
            handler.txt = GameScene.MakeUI("Amount", GameObject.Find("MenuCanvas").transform, new Vector2(0, 300), new Vector2(200, 50), typeof(Text)).GetComponent<Text>();
            // The switch at (180, 6) calls PrintBill on the handler.
            Host.Switch("PrintButton", new Vector3(180, 6, 0), handler, "PrintBill");
        });
        Tap(new Vector3(180, 6, 0));
        // The amount is parsed with the current culture and must lie between 0.4 and 100.
        var amount = float.Parse(GameObject.Find("Amount").GetComponent<Text>().text, System.Globalization.CultureInfo.CurrentCulture);
        Assert.InRange(amount, 0.4f, 100f);
        var bill = GameObject.Find("Bill(Clone)");
        Assert.Equal("Printer", bill.transform.parent.name);
        Host.Wait(0.4f);
        // The bill slides from the printer at y 6 up to 6.4, then becomes pickable and its Bill
        // component turns off.
        Assert.Equal(6.4f, bill.transform.position.y, 2);
        Assert.True(bill.GetComponent<BoxCollider2D>().enabled);
        Assert.False(bill.GetComponent<Bill>().enabled);
    }
}

public class ElevatorTests : GameTest
{
    /// <summary>The example's elevator at (28, 4) in the Lobby, its upper door at (145, 4) in the
    /// Party, with call buttons on both floors and the car's own button.</summary>
    static Elevator StartWithElevator()
    {
        Host.StartGame(() =>
        {
            // Adds the Party location from 130 to 160, where the upper door lies.
            Host.AddLocation(Scene.Type.Party, 130, 160);
            var world = GameObject.Find("World").transform;
            var e = GameObject.Find("Elevator").GetComponent<Elevator>();
            e.transform.position = new Vector3(28, 4, 0);
            e.upDoor.left.position = new Vector3(144.5f, 4, 0);
            e.upDoor.right.position = new Vector3(145.5f, 4, 0);
            // Every floor light starts inactive.
            GameObject Light(string n) { var l = GameScene.Make(n, world, Vector3.zero); l.SetActive(false); return l; }
            e.Points = Enumerable.Range(0, 3).Select(i => Light("Light" + i)).ToArray();
            e.Points2 = Enumerable.Range(0, 3).Select(i => Light("UpLight" + i)).ToArray();
            e.arrow = GameScene.Make("Arrow", world, new Vector3(28, 8, 0)).transform;
            e.arrow2 = GameScene.Make("UpArrow", world, new Vector3(145, 8, 0)).transform;
            e.aStop = 90;
            // The ToParty and ToLobby buttons are given to the elevator as goUp and goDown.
            var toParty = GameScene.Prop("ToParty", world, new Vector3(24, 12, 0)).gameObject.AddComponent<ButtonGoToScene>();
            toParty.GoToScene = Scene.Type.Party;
            e.goUp = toParty;
            var toLobby = GameScene.Prop("ToLobby", world, new Vector3(150, 12, 0)).gameObject.AddComponent<ButtonGoToScene>();
            toLobby.GoToScene = Scene.Type.Lobby;
            e.goDown = toLobby;
            e.Collider = GameScene.Make("CarFloor", world, new Vector3(28, 3, 0), typeof(EdgeCollider2D)).GetComponent<EdgeCollider2D>();
            e.DownPos = GameScene.Make("DownPos", world, new Vector3(28, 3, 0)).transform;
            e.UpPos = GameScene.Make("UpPos", world, new Vector3(145, 3, 0)).transform;
            e.buttonUp = GameScene.Make("UpSign", world, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            e.buttonDown = GameScene.Make("DownSign", world, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            e.up = GameScene.Make("UpCall", world, Vector3.zero, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
            e.down = GameScene.Make("DownCall", world, Vector3.zero, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
            e.secondaryDown = GameScene.Make("DownWall", world, Vector3.zero, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
            e.secondaryUp = GameScene.Make("UpWall", world, Vector3.zero, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
            // Switches bind the two call buttons and the car button to the elevator's methods.
            Host.Switch("CallDown", new Vector3(25, 6, 0), e, "TryDownOpen");
            Host.Switch("CallUp", new Vector3(148, 6, 0), e, "TryUpOpen");
            Host.Switch("CarButton", new Vector3(142, 6, 0), e, "Up");
        });
        // The test begins in the Lobby, with one frame for the elevator to start.
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Frames();
        return Elevator.instance;
    }

    [Fact]
    public void J39_CallingRidesTheCarWithLightsOpensTheDoorClosingSendsItBack()
    {
        var e = StartWithElevator();
        // The lobby call opens the lower door within a second; its right panel moves from 28.5 to
        // 29.5.
        Tap(new Vector3(25, 6, 0));
        Host.Wait(1f);
        Assert.True(e.downDoor.isOpen);
        Assert.False(e.downDoor.moving);
        Assert.Equal(29.5f, e.downDoor.right.position.x, 2);
        // It closes four seconds after it has opened.
        Host.Wait(3.5f);
        Assert.True(e.downDoor.isOpen);
        Host.Wait(1.5f);
        Assert.False(e.downDoor.isOpen);
        Assert.Equal(28.5f, e.downDoor.right.position.x, 2);

        // Called from the upper floor the car rides up: lights and arrow follow it, input waits.
        ScreenManager.Instance.GoToScene(Scene.Type.Party);
        // While the car rides up, Waiting is set and input is disabled.
        Tap(new Vector3(148, 6, 0));
        Assert.True(Elevator.Waiting);
        Assert.True(InputManager.Instance.Disable);
        Assert.Contains("♪ elevator travel", Host.Log);
        Host.Wait(0.9f);
        Assert.True(GameObject.Find("Light1").activeSelf);
        // GameObject.Find skips inactive objects, so a null Light0 means that light is off while
        // Light1 is on.
        Assert.Null(GameObject.Find("Light0"));
        Assert.InRange(e.arrow.eulerAngles.z, 45f, 55f);
        // With input disabled, the tap on ToLobby does not change the location.
        Tap(new Vector3(150, 12, 0));
        Assert.Equal(Scene.Type.Party, ScreenManager.Instance.SelectedScene);
        Host.Wait(0.8f);
        Assert.False(Elevator.Waiting);
        Assert.False(InputManager.Instance.Disable);
        // On arrival the top light is on and the car floor collider is parented to UpPos.
        Assert.True(GameObject.Find("Light2").activeSelf);
        Assert.Equal("UpPos", e.Collider.transform.parent.name);
        Host.Wait(1f);
        Assert.True(e.upDoor.isOpen);
        Assert.Contains("♪ elevator open", Host.Log);

        // The car's button closes the open door: the car goes down and the view follows it.
        Tap(new Vector3(142, 6, 0));
        Host.Wait(1f);
        Assert.Contains("♪ elevator door close", Host.Log);
        Assert.Equal(Scene.Type.Lobby, ScreenManager.Instance.SelectedScene);
        // After 2.5 s more, the upper door is shut, the lower one is open, the floor collider is
        // under DownPos and the bottom light is on.
        Host.Wait(2.5f);
        Assert.False(e.upDoor.isOpen);
        Assert.True(e.downDoor.isOpen);
        Assert.Equal("DownPos", e.Collider.transform.parent.name);
        Assert.True(GameObject.Find("Light0").activeSelf);
    }
}
