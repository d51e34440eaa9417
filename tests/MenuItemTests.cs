/*
 * Drives the lobby's menu layouts end to end through simulated screen input. Each test builds
 * extra scene objects in the StartGame callback, presses, drags and waits frames or seconds, then
 * asserts on layout items, active flags and which object owns the input. MenuItemTests covers
 * characters moving between the world and the Characters layout, and locked thumbnails bought with
 * stars or the IAP panel. MenuViewTests covers garments pushed into the Clothes layout and a
 * camera-drag view that takes characters in and gives them back. Waits such as 0.7 s after a
 * layout click let the layout finish moving before the next press.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host;
using Zalmera;
using Scene = Zalmera.Scene;

public class MenuItemTests : GameTest
{
    /// <summary>
    /// Screen point of the Characters layout button; MenuTests uses the same point under the same
    /// name.
    /// </summary>
    static readonly Vector2 CharactersButton = new Vector2(440, 40);

    /// <summary>
    /// Looked up on every access rather than cached, so each assertion sees the live layout and its
    /// current layoutItems list.
    /// </summary>
    static MenuLayout Characters => MenuCanvas.Instance.GetLayout(MenuLayout.LayoutType.CharactersLayout);

    /// <summary>
    /// Goes to the lobby first so the button is there, then waits 0.7 s so the layout has finished
    /// opening before any thumbnail is pressed.
    /// </summary>
    static void OpenCharactersInLobby()
    {
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Click(CharactersButton);
        Host.Wait(0.7f);
    }

    /// <summary>
    /// Two presses make the second a move of the held point, then the release ends the drag there.
    /// A negative screenDx drags left; for example, -1000 ends the drag at screen x -360.
    /// </summary>
    static void SwipeTo(float screenDx)
    {
        Host.PressScreen(new Vector2(640, 500));
        Host.PressScreen(new Vector2(640 + screenDx, 500));
        Host.ReleaseScreen(new Vector2(640 + screenDx, 500));
    }

    [Fact]
    public void J11_J12_CharacterOutOfViewGoesToTheMenuAndIsDraggedBackOut()
    {
        // Two grooms, kept in place at start as the bride is.
        Host.StartGame(() =>
        {
            // Both grooms go under Host.World with the MenuPosition transform as the last
            // argument; the two x positions keep them apart.
            foreach (var x in new[] { 25, 27 })
                GameScene.Character("Groom", CharController.CharacterType.DAD, Host.World, new Vector3(x, 4, 0), GameObject.Find("MenuPosition").transform);
        });
        OpenCharactersInLobby();
        var bride = GameObject.Find("Bride");
        // Before any swipe every character is still in view, so the layout starts empty.
        Assert.Empty(Characters.layoutItems);

        // Out of view for a second: stored as a thumbnail, standing, position kept.
        SwipeTo(-1000);
        // Half a second after the swipe the bride is still active, and by 1.5 s she is gone, so
        // she is stored only after staying out of view for between 0.5 and 1.5 s.
        Host.Wait(0.5f);
        Assert.True(bride.activeSelf);
        Host.Wait(1f);
        Assert.False(bride.activeSelf);
        var item = Characters.layoutItems.Single();
        Assert.Same(bride, item.worldObject);
        // The cast throws if the thumbnail's RawImage holds anything other than a RenderTexture.
        Assert.Equal("Screenshot_1", ((RenderTexture)item.GetComponentInParent<RawImage>().texture).name);
        // Child 0 of an item is its lock overlay, as the J15 test shows, so an inactive one means
        // this thumbnail is unlocked.
        Assert.False(item.transform.GetChild(0).gameObject.activeSelf);

        // Pressing the thumbnail and leaving the layout brings her back under the finger.
        var thumb = Host.Center(item.transform);
        Host.PressScreen(thumb);
        // Moving the held press up to y 600, off the layout, takes the bride out: she is active
        // again, owns the input as TopMost, and her item is removed.
        Host.PressScreen(new Vector2(640, 600));
        Assert.True(bride.activeSelf);
        Assert.Same(bride.GetComponent<PickController>(), InputManager.Instance.TopMost);
        Assert.Empty(Characters.layoutItems);
        // A further move while still held drags her, and her x follows the finger's world point to
        // one decimal place.
        Host.PressScreen(new Vector2(700, 620));
        var world = Camera.main.ScreenToWorldPoint(new Vector3(700, 620, 0));
        Assert.Equal(world.x, bride.transform.position.x, 1);
        Host.ReleaseScreen(new Vector2(700, 620));
        // Releasing ends the hold, so no object stays TopMost.
        Assert.Null(InputManager.Instance.TopMost);

        // Dropped over the open layout, she is stored again.
        var p = Camera.main.WorldToScreenPoint(bride.transform.position);
        // Picks her up at her own screen point and drops her low on the screen at y 120, over the
        // open layout; one frame later she is the only item.
        Host.PressScreen(p);
        Host.PressScreen(new Vector2(900, 120));
        Host.ReleaseScreen(new Vector2(900, 120));
        Host.Frames();
        Assert.False(bride.activeSelf);
        Assert.Same(bride, Characters.layoutItems.Single().worldObject);

        // With the two others stored too, she is dropped just right of the first thumbnail and
        // goes between the two.
        SwipeTo(1000);
        // A rightward swipe takes the grooms out of view, and waiting 1.5 s, longer than the delay
        // seen above, stores both.
        Host.Wait(1.5f);
        // Takes the bride back out so the layout holds only the two grooms, in its own order.
        Host.PressScreen(Host.Center(Characters.layoutItems.Single(i => i.worldObject == bride).transform));
        Host.PressScreen(new Vector2(640, 600));
        Host.Wait(1f);
        var grooms = Characters.layoutItems.Select(i => i.worldObject).ToList();
        Assert.Equal(2, grooms.Count);
        // A quarter of the way from the first thumbnail's centre to the second lies right of the
        // first but nearer to it; dropping there inserts her at index 1.
        var drop = Vector2.Lerp(Host.Center(Characters.layoutItems[0].transform), Host.Center(Characters.layoutItems[1].transform), 0.25f);
        // The press still held since she was taken out moves to the drop point and is released
        // there.
        Host.PressScreen(drop);
        Host.ReleaseScreen(drop);
        Host.Frames();
        Assert.Equal(new[] { grooms[0], bride, grooms[1] }, Characters.layoutItems.Select(i => i.worldObject));

        // A parentless item is a simple one: a press held off the menu's UI clicks it once.
        int clicks = 0;
        // Built bare on a new GameObject with its own Canvas and Image; clicks counts the
        // onClicked calls.
        new GameObject("SimpleItem", typeof(RectTransform), typeof(Canvas), typeof(Image), typeof(MenuLayoutItem)).GetComponent<MenuLayoutItem>().onClicked += i => clicks++;
        Host.PressScreen(new Vector2(640, 600));
        // Holding for three frames before releasing checks that the click is raised once in all,
        // not once per held frame.
        Host.Frames(3);
        Host.ReleaseScreen(new Vector2(640, 600));
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void J15_LockedThumbnailShowsItsPriceAndIsBoughtWithStarsOrOpensTheIapPanel()
    {
        Host.StartGame(() =>
        {
            var world = GameObject.Find("World").transform;
            // The teen's lock costs 2 in the default currency, which the test pays with stars; the
            // baby below is locked in the Iap currency at 5.
            var teen = GameScene.Character("Teen", CharController.CharacterType.TEENGIRL, world, new Vector3(24, 4, 0), GameObject.Find("MenuPosition").transform);
            var lockItem = teen.GetComponent<MenuLockItem>();
            lockItem.IsLocked = true;
            lockItem.Price = 2;
            var baby = GameScene.Character("Baby", CharController.CharacterType.BABYBOY, world, new Vector3(28, 4, 0), GameObject.Find("MenuPosition").transform);
            var babyLock = baby.GetComponent<MenuLockItem>();
            babyLock.IsLocked = true;
            babyLock.currency = MenuLockItem.CurrencyType.Iap;
            babyLock.Price = 5;
            var canvas = GameObject.Find("MenuCanvas").transform;
            // The unlock panel is put together by hand with a picture and a price Text, which the
            // test later reads through CharacterUnlocker.Instance.
            var panel = GameScene.MakeUI("Unlocker", canvas, new Vector2(0, 300), new Vector2(400, 100), typeof(CharacterUnlocker));
            panel.GetComponent<CharacterUnlocker>().raw = GameScene.MakeUI("Picture", panel.transform, Vector2.zero, new Vector2(50, 50), typeof(RawImage)).GetComponent<RawImage>();
            panel.GetComponent<CharacterUnlocker>().Price = GameScene.MakeUI("Price", panel.transform, Vector2.zero, new Vector2(50, 50), typeof(Text)).GetComponent<Text>();
        });
        OpenCharactersInLobby();
        Host.Wait(0.5f);
        var teenItem = Characters.layoutItems.Single(i => i.worldObject.name == "Teen");
        var babyItem = Characters.layoutItems.Single(i => i.worldObject.name == "Baby");
        // Child 0 of a locked item is its lock overlay, and it is active.
        var lockOverlay = teenItem.transform.GetChild(0);
        Assert.True(lockOverlay.gameObject.activeSelf);
        var stars = lockOverlay.GetComponentInChildren<StarsBar>().transform;
        // One frame lets the stars bar build its children; with Price 2 it holds 2.
        Host.Frames();
        Assert.Equal(2, stars.childCount);

        GameManager.Instance.StarsColected = 1;
        MenuCanvas.Instance.UpdateStarsAmmount();
        // With 1 star collected, UpdateStarsAmmount fills one of the two stars, where a star
        // counts as filled when its child 0 is active.
        Assert.Equal(1, stars.Cast<Transform>().Count(s => s.GetChild(0).gameObject.activeSelf));
        // Clicking the overlay with too few stars neither unlocks nor spends.
        Host.Click(Host.Center(lockOverlay));
        Assert.True(teenItem.lockObject.IsLocked);
        Assert.Equal(1, GameManager.Instance.StarsColected);

        GameManager.Instance.StarsColected = 3;
        // With 3 stars the same click spends the price of 2, leaving 1, and starts the Buy
        // animation state.
        Host.Click(Host.Center(lockOverlay));
        Assert.Equal(1, GameManager.Instance.StarsColected);
        Assert.Equal("Buy", teenItem.animator.CurrentState);
        // After 0.9 s the Buy state is done: the lock is cleared, PlayerPrefs key Teen is saved as
        // 1, the overlay is hidden and the stars label reads X1.
        Host.Wait(0.9f);
        Assert.False(teenItem.lockObject.IsLocked);
        Assert.Equal(1, PlayerPrefs.GetInt("Teen"));
        Assert.False(lockOverlay.gameObject.activeSelf);
        Assert.Equal("X1", MenuCanvas.Instance.StarsAmmount.text);

        // Bought, she comes back when her place is seen again and her thumbnail goes; its stars
        // bar drops its subscription at the next stars change.
        int listeners = MenuCanvas.Instance.StarsAmmountChanged.GetInvocationList().Length;
        ScreenManager.Instance.GoToScene(Scene.Type.MainMenu);
        Host.Frames();
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Frames(2);
        Assert.True(GameObject.Find("Teen").activeSelf);
        // Unity's overloaded == reports a destroyed object as null, so this confirms the teen's
        // thumbnail was destroyed.
        Assert.True(teenItem == null);
        MenuCanvas.Instance.UpdateStarsAmmount();
        Assert.Equal(listeners - 1, MenuCanvas.Instance.StarsAmmountChanged.GetInvocationList().Length);

        // The IAP balance cannot cover the baby: the unlock panel opens with its price.
        Host.Wait(0.5f);
        // Reopens the Characters layout after a pause; the baby's item from the start is still in
        // it.
        Host.Click(CharactersButton);
        Host.Wait(0.7f);
        Assert.True(Characters.IsVisible);
        Host.Click(Host.Center(babyItem.transform.GetChild(0)));
        // Full scale means the unlock panel is open; J16 shows it closed at zero scale.
        Assert.Equal(Vector3.one, CharacterUnlocker.Instance.transform.localScale);
        // The panel shows its price text, and the baby stays locked, so opening the panel buys
        // nothing.
        Assert.Equal("1.9$", CharacterUnlocker.Instance.Price.text);
        Assert.True(babyItem.lockObject.IsLocked);
    }
}

public class MenuViewTests : GameTest
{
    [Fact]
    public void J13_PushToMenuPutsTheGarmentStandingIntoTheClothesLayoutOnItsBackground()
    {
        // The scarf's MenuLockItem is destroyed during setup, giving a garment with no lock item
        // for the second half of the test.
        Host.StartGame(() => Object.DestroyImmediate(GameScene.Garment("Scarf", Host.World, new Vector3(24, 5, 0), CharController.CharacterType.MOM).GetComponent<MenuLockItem>()));
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        var dress = GameObject.Find("Dress").GetComponent<ClothSetup>();
        // Called directly rather than through a swipe; afterwards the dress is inactive, its
        // standing view shown, its folded view hidden and its standing renderer at sorting order
        // 999.
        dress.PushToMenu();
        Assert.False(dress.gameObject.activeSelf);
        Assert.True(dress.standingObject.obj.activeSelf);
        Assert.False(dress.foldedObject.obj.activeSelf);
        Assert.Equal(999, dress.standingObject.renderer.sortingOrder);
        var clothes = MenuCanvas.Instance.GetLayout(MenuLayout.LayoutType.ClothesLayout);
        Assert.Same(dress.gameObject, clothes.layoutItems.Single().worldObject);
        // The shared ClothSetup.bigobj and mediumobj change too: bigobj is hidden and parked at
        // (-100, -100), mediumobj sits at the origin, and the dress itself moves to (18, 5).
        Assert.False(ClothSetup.bigobj.activeSelf);
        Assert.Equal(new Vector3(-100, -100, 0), ClothSetup.bigobj.transform.position);
        Assert.Equal(Vector3.zero, ClothSetup.mediumobj.transform.position);
        Assert.Equal(new Vector3(18, 5, 0), dress.transform.position);

        // A garment with no lock item gets an unlocked thumbnail and is dragged back out.
        var scarf = GameObject.Find("Scarf");
        scarf.GetComponent<ClothSetup>().PushToMenu();
        var item = clothes.layoutItems.Single(i => i.worldObject == scarf);
        Assert.False(item.transform.GetChild(0).gameObject.activeSelf);
        // Opens the Clothes layout with its button and waits for it to finish moving before the
        // thumbnail is pressed.
        Host.Click(new Vector2(640, 40));
        Host.Wait(0.7f);
        Host.PressScreen(Host.Center(item.transform));
        // Moving the held press off the layout takes the scarf out, leaving only the dress.
        Host.PressScreen(new Vector2(640, 600));
        Assert.True(scarf.activeSelf);
        Assert.Single(clothes.layoutItems);
    }

    [Fact]
    public void J14_MenuViewPansBetweenItsLimitsTakesAndGivesBackCharacters()
    {
        Host.StartGame(() =>
        {
            // The menu camera sits at x -100 with orthographic size 2 and renders into a 512 by
            // 256 texture, so its aspect is 2 and its view reaches 4 units either side of its
            // centre.
            var menuCam = GameScene.Make("MenuCamera", null, new Vector3(-100, 0, -10), typeof(Camera)).GetComponent<Camera>();
            menuCam.orthographicSize = 2;
            menuCam.targetTexture = new RenderTexture(512, 256, 0);
            var view = GameScene.MakeUI("MenuView", GameObject.Find("MenuCanvas").transform, new Vector2(0, 200), new Vector2(400, 200), typeof(RawImage));
            // On layer L_PICK, with a PickController whose moves are disabled, the view can be
            // pressed and become TopMost without moving itself; its collider matches the 400 by
            // 200 rect.
            view.layer = LayerMask.NameToLayer("L_PICK");
            var pc = view.AddComponent<PickController>();
            pc.disableMove = true;
            pc.IgnoreSounds = true;
            view.GetComponent<BoxCollider2D>().size = new Vector2(400, 200);
            var drag = view.AddComponent<CameraDrag>();
            drag.menuCamera = menuCam;
            // Limits at -106 and -94 allow the camera centre between -102 and -98 once its 4-unit
            // half width is taken off.
            drag.min = GameScene.Make("MenuMin", null, new Vector3(-106, 0, 0)).transform;
            drag.max = GameScene.Make("MenuMax", null, new Vector3(-94, 0, 0)).transform;
        });
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        var menuCam = GameObject.Find("MenuCamera").transform;
        Host.PressScreen(new Vector2(640, 680));
        Assert.Equal("MenuView", InputManager.Instance.TopMost.name);
        // A 100-pixel leftward drag pans the camera right to -98, the right limit, so the next 100
        // pixels leave it there.
        Host.PressScreen(new Vector2(540, 680));
        Assert.Equal(-98f, menuCam.position.x, 3);
        Host.PressScreen(new Vector2(440, 680));
        Assert.Equal(-98f, menuCam.position.x, 3);
        Host.ReleaseScreen(new Vector2(440, 680));

        // A held character released over the view is parked at the menu position.
        var bride = GameObject.Find("Bride");
        // Picks the bride up at her screen point and releases her over the view at (700, 700).
        Host.PressScreen(Camera.main.WorldToScreenPoint(bride.transform.position));
        Host.PressScreen(new Vector2(700, 700));
        Host.ReleaseScreen(new Vector2(700, 700));
        Assert.Equal("MenuPosition", bride.transform.parent.name);
        Assert.Equal(Vector3.zero, bride.transform.localPosition);
        Assert.True(bride.GetComponent<Rigidbody2D>().isKinematic);
        // The menu camera sees her there, so she stays out of the Characters layout.
        Host.Wait(1.5f);
        // The 1.5 s wait is longer than the delay after which characters out of view were stored
        // in J11, so her staying active is meaningful here.
        Assert.True(bride.activeSelf);
        Assert.Equal("MenuPosition", bride.transform.parent.name);

        // Pressed in the view, she comes out under the finger.
        Host.PressScreen(new Vector2(540, 680));
        // A tap inside the view at (540, 680) picks her; two frames later she stands at that
        // point's main-camera world x with a dynamic body again.
        Host.ReleaseScreen(new Vector2(540, 680));
        Host.Frames(2);
        var finger = Camera.main.ScreenToWorldPoint(new Vector3(540, 680, 0));
        Assert.Equal(finger.x, bride.transform.position.x, 2);
        Assert.False(bride.GetComponent<Rigidbody2D>().isKinematic);
    }
}
