// The host's part: what the game's Unity scene would hold, built in code. Nothing here is game
// logic; it only creates the objects, sets their inspector fields and wires the buttons.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zalmera;
using UScene = Zalmera.Scene;

public static class GameScene
{
    public static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    public static GameObject MakeUI(string name, Transform parent, Vector2 position, Vector2 size, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        foreach (var t in components) go.AddComponent(t);
        go.transform.SetParent(parent, false);
        var rt = (RectTransform)go.transform;
        rt.sizeDelta = size;
        rt.anchoredPosition = position;
        return go;
    }

    public static Sprite Sprite(string name, float width = 1, float height = 1) =>
        UnityEngine.Sprite.Create(new Texture2D((int)(width * 100), (int)(height * 100)) { name = name }, new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f), 100);

    static GiftPlace redFlowerPlace;

    // The worn-item containers' tags: the scene stores tags as numbers, and these have no name in
    // the scripts' TagName.
    public const TagName HatTag = (TagName)12, GlassesTag = (TagName)13, NeckTag = (TagName)14, OutfitTag = (TagName)15, AccessoriesTag = (TagName)16;

    /// <summary>A garment: its five looks as children (the hanged one with the hanger box), worn
    /// on the outfit container of the characters it fits.</summary>
    public static ClothSetup Garment(string name, Transform parent, Vector3 position, params CharController.CharacterType[] fits)
    {
        // The garment root has no renderer of its own; what shows is whichever look child is
        // active, and only the folded look starts active.
        var go = Make(name, parent, position);
        go.layer = LayerMask.NameToLayer("L_PICK");
        // Each look is a child holding a 1.5×2 sprite named after the garment and the look,
        // wrapped in a ClothSetup.Union so ClothSetup can hold it.
        ClothSetup.Union Look(string look, bool active)
        {
            var child = Make(name + " " + look, go.transform, Vector3.zero, typeof(SpriteRenderer));
            child.GetComponent<SpriteRenderer>().sprite = Sprite(name + " " + look, 1.5f, 2);
            child.SetActive(active);
            return new ClothSetup.Union(child);
        }
        var folded = Look("folded", true);
        // The folded look is made before the PickController so MainSprite can point at its
        // renderer. The only target is the outfit container tag, which Character gives to its
        // Outfit slot.
        var pc = go.AddComponent<PickController>();
        pc.MainSprite = folded.obj.GetComponent<SpriteRenderer>();
        pc.targetContainers.Add(new PickController.TargetContainer { tagName = OutfitTag });
        // Make added no collider, so this line needs a BoxCollider2D to be present once
        // PickController is added; if there is none, GetComponent gives null and the line throws.
        // The 1.5×2 box matches the look sprites.
        go.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 2);
        var cs = go.AddComponent<ClothSetup>();
        cs.compattible_character = fits;
        cs.foldedObject = folded;
        cs.standingObject = Look("standing", false);
        cs.sittingObject = Look("sitting", false);
        cs.sleepingObject = Look("sleeping", false);
        cs.hangedObject = Look("hanged", false);
        // The hanger box sits on the hanged look. It is 1×0.4 with its centre 0.8 up, so on the
        // 2-unit-tall sprite, whose top is at y 1, it spans y 0.6 to 1.0, the top strip. It starts
        // disabled, as the hanged look does.
        var hanger = cs.hangedObject.obj.AddComponent<BoxCollider2D>();
        hanger.size = new Vector2(1, 0.4f);
        hanger.offset = new Vector2(0, 0.8f);
        hanger.enabled = false;
        go.AddComponent<MenuLockItem>();
        return cs;
    }

    /// <summary>A character as the scene holds one: body sprite as child 0, its eight
    /// containers, Clothing on the outfit container, a lock item and a visibility preview.</summary>
    public static CharController Character(string name, CharController.CharacterType type, Transform parent, Vector3 position, Transform menuPosition)
    {
        var go = Make(name, parent, position);
        go.layer = LayerMask.NameToLayer("L_PICK");
        // The body renderer sits on the root itself and measures 2×4 units, and its sprite is
        // reused as cc.Standing below. The face is the first child created, 1.4 up, ahead of the
        // slot containers.
        var body = go.AddComponent<SpriteRenderer>();
        body.sprite = Sprite(name + " standing", 2, 4);
        body.sortingLayerName = "S_PICK";
        var face = Make(name + " Face", go.transform, new Vector3(0, 1.4f, 0), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        face.sprite = Sprite(name + " face", 0.8f, 0.8f);
        face.sortingLayerName = "S_PICK";
        var pc = go.AddComponent<PickController>();
        pc.IsCharacter = true;
        pc.MainSprite = body;
        // Both colliders cover the 2×4 body: the polygon is the rectangle from (-1,-2) to (1,2).
        // As in Garment, they must already exist once PickController is added, since Make added
        // none.
        go.GetComponent<BoxCollider2D>().size = new Vector2(2, 4);
        go.GetComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, -2), new Vector2(1, -2), new Vector2(1, 2), new Vector2(-1, 2) };
        // A character can be dropped on a sitting area, a sleeping area or a hand. The hand tags
        // are the same ones the character's own LeftHand and RightHand slots carry below.
        pc.targetContainers.Add(new PickController.TargetContainer { tagName = TagName.SittingArea });
        pc.targetContainers.Add(new PickController.TargetContainer { tagName = TagName.SleepingArea });
        pc.targetContainers.Add(new PickController.TargetContainer { tagName = TagName.CharHandL });
        pc.targetContainers.Add(new PickController.TargetContainer { tagName = TagName.CharHandR });
        go.AddComponent<MenuLockItem>();
        var cc = go.AddComponent<CharController>();
        cc.CharType = type;
        // The sitting sprite is 2×3 and the sleeping one 4×2, so lying down turns the figure on
        // its side. This is why the sleep offsets below move head-side slots from +y to +x.
        cc.Standing = body.sprite;
        cc.Sitting = Sprite(name + " sitting", 2, 3);
        cc.Sleeping = Sprite(name + " sleeping", 4, 2);
        cc.menuPosition = menuPosition;
        // Each slot is a 0.6×0.6 Container placed at its standing offset, set to go to its anchor
        // on both axes, and paired with its sit and sleep offsets. For example, the hat stands at
        // (0,2), sits at (0,1.5) because the figure is shorter, and sleeps at (2,0).
        CharController.CharContainer Slot(string slot, TagName tag, Vector3 at, Vector3 sit, Vector3 sleep)
        {
            var c = Container(name + " " + slot, go.transform, at, tag, new Vector2(0.6f, 0.6f));
            c.goToAnchorX = c.goToAnchorY = true;
            return new CharController.CharContainer { container = c, sitOffset = sit, sleepOffset = sleep };
        }
        cc.LeftHand = Slot("LeftHand", TagName.CharHandL, new Vector3(-1.2f, 0, 0), new Vector3(-1.2f, -0.5f, 0), new Vector3(-0.5f, 1, 0));
        cc.RightHand = Slot("RightHand", TagName.CharHandR, new Vector3(1.2f, 0, 0), new Vector3(1.2f, -0.5f, 0), new Vector3(0.5f, 1, 0));
        cc.Glasess = Slot("Glasses", GlassesTag, new Vector3(0, 1.5f, 0), new Vector3(0, 1, 0), new Vector3(1.5f, 0, 0));
        cc.Hat = Slot("Hat", HatTag, new Vector3(0, 2, 0), new Vector3(0, 1.5f, 0), new Vector3(2, 0, 0));
        cc.Mouth = Slot("Mouth", TagName.CharMouth, new Vector3(0, 1.2f, 0), new Vector3(0, 0.7f, 0), new Vector3(1.2f, 0, 0));
        cc.Neck = Slot("Neck", NeckTag, new Vector3(0, 0.9f, 0), new Vector3(0, 0.4f, 0), new Vector3(0.9f, 0, 0));
        cc.Outfit = Slot("Outfit", OutfitTag, new Vector3(0, 0, 0), new Vector3(0, -0.5f, 0), new Vector3(0, 0, 0));
        cc.Accesories = Slot("Accessories", AccessoriesTag, new Vector3(0.5f, 0, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0));
        // Only the Outfit slot gets a renderer, accepts more than one object and carries Clothing;
        // Garment reaches this slot through OutfitTag.
        cc.Outfit.container.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite(name + " outfit slot");
        cc.Outfit.container.AcceptMultipleObj = true;
        cc.Outfit.container.gameObject.AddComponent<Clothing>();
        // The preview is made at the root, not under the character, and passed through
        // Engine.AsPrefab before its sprite and Visibiliti are added. It is then stored as the
        // character's visibilityPrefab.
        var preview = Engine.AsPrefab(Make(name + " Preview", null, Vector3.zero, typeof(SpriteRenderer)));
        preview.GetComponent<SpriteRenderer>().sprite = Sprite(name + " preview", 2, 4);
        preview.AddComponent<Visibiliti>();
        cc.visibilityPrefab = preview;
        return cc;
    }

    /// <summary>
    /// Unity's Resources.Load gives null when no clip has that name, and that null is what gets
    /// stored in the caller's field.
    /// </summary>
    static AudioClip Clip(string name) => Resources.Load<AudioClip>(name);

    /// <summary>A pickable prop as the scene holds one: sprite, colliders, L_PICK layer.</summary>
    public static PickController Prop(string name, Transform parent, Vector3 position, params TagName[] targets)
    {
        var go = Make(name, parent, position);
        go.layer = LayerMask.NameToLayer("L_PICK");
        // The prop shows a 1×1 sprite on the S_PICK sorting layer. Each tag passed becomes one
        // target container entry; the buttons and hearts pass none, so they get an empty list.
        var sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Sprite(name);
        sr.sortingLayerName = "S_PICK";
        var pc = go.AddComponent<PickController>();
        pc.MainSprite = sr;
        foreach (var t in targets) pc.targetContainers.Add(new PickController.TargetContainer { tagName = t });
        return pc;
    }

    public static Container Container(string name, Transform parent, Vector3 position, TagName tag, Vector2 size)
    {
        var go = Make(name, parent, position);
        var c = go.AddComponent<Container>();
        // This TagName is what a prop's targetContainers entry names. For example, the Cup lists
        // Decoration and the Shelf carries it.
        c.tag = tag;
        // The box is fetched, not added, so Container must bring a BoxCollider2D; without one this
        // throws. Being a trigger, it does not block bodies.
        go.GetComponent<BoxCollider2D>().size = size;
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        return c;
    }

    static UScene Location(UScene.Type type, float left, float right, string music, Transform root)
    {
        // Three markers sit at camera height 7.68: Left at left, Right at right and Navigator
        // midway. For the Lobby (0, 40) the Navigator is at x 20; for MainMenu (-31, -9) it is at
        // x -20, where the ButtonLobby prop stands.
        var l = Make(type + " Left", root, new Vector3(left, 7.68f, 0)).transform;
        var r = Make(type + " Right", root, new Vector3(right, 7.68f, 0)).transform;
        var n = Make(type + " Navigator", root, new Vector3((left + right) / 2, 7.68f, 0)).transform;
        return new UScene { currentScene = type, Left = l, Right = r, Navigator = n, sceneClip = Clip(music) };
    }

    static Elevator.Door Door(string name, Transform parent, Vector3 pos)
    {
        // The two halves start half a unit either side of pos, so they are 1 unit apart, the same
        // as dist. The box and its 1×1 sprite share one object at pos.
        var d = new Elevator.Door { dist = 1 };
        d.left = Make(name + " Left", parent, pos + Vector3.left * 0.5f).transform;
        d.right = Make(name + " Right", parent, pos + Vector3.right * 0.5f).transform;
        d.box = Make(name + " Box", parent, pos).AddComponent<BoxCollider2D>();
        d.ren = d.box.gameObject.AddComponent<SpriteRenderer>();
        d.ren.sprite = Sprite(name);
        return d;
    }

    /// <summary>The scene: managers, the camera with MainMenu (x -31 to -9) and the Lobby (x 0 to
    /// 40), the EventSystem, MenuCanvas, Giftbar with BubbleManager, a go-to-scene button, a prop,
    /// a container that takes it, a floor and seven heart spots.</summary>
    public static void Build()
    {
        var gm = Make("GameManager", null, Vector3.zero).AddComponent<GameManager>();
        gm.audioStartMusic = Clip("start music");
        gm.solid_dynamic = Sprite("solid_dynamic");
        gm.mat = new Material();
        Make("SoundManager", null, Vector3.zero, typeof(SoundManager));
        Make("InputManager", null, Vector3.zero, typeof(InputManager));
        Make("SaveManager", null, Vector3.zero, typeof(SaveManager));
        Make("GoogleAnalytics", null, Vector3.zero, typeof(GoogleAnalyticsV4));
        Make("ParseController", null, Vector3.zero, typeof(ParseController));
        Make("InterstitialController", null, Vector3.zero, typeof(InterstitialController)).GetComponent<InterstitialController>().image = "interstitial_1";
        Make("AppstoreHandler", null, Vector3.zero, typeof(AppstoreHandler));
        Make("EventSystem", null, Vector3.zero, typeof(EventSystem));

        var world = Make("World", null, Vector3.zero).transform;
        // The camera sits at y 7.68 with orthographic size 7.68, so it shows y 0 to 15.36, the
        // height the Location markers use. Its z of -10 puts it in front of sprites at z 0. The
        // MainCamera tag is what Camera.main finds, and Program's look command relies on it.
        var camGo = Make("Main Camera", null, new Vector3(0, 7.68f, -10));
        camGo.tag = "MainCamera";
        var cam = camGo.AddComponent<Camera>();
        cam.orthographicSize = 7.68f;
        camGo.AddComponent<Camera2D>();
        var sm = camGo.AddComponent<ScreenManager>();
        sm.SelectedScene = UScene.Type.MainMenu;
        // ScreenManager starts on MainMenu. The three entries cover x -31 to -9, 0 to 40 and 50 to
        // 80, with gaps between them.
        sm.Scenes = new[]
        {
            Location(UScene.Type.MainMenu, -31, -9, "menu music", world),
            Location(UScene.Type.Lobby, 0, 40, "lobby music", world),
            Location(UScene.Type.Flowerstore, 50, 80, "flowerstore music", world),
        };

        // The floor of the Lobby: props freeze on it and sort by it.
        var floor = Make("Floor", world, new Vector3(20, 2, 0), typeof(BoxCollider2D));
        // The floor is centred at (20, 2) and measures 40×4, so it spans x 0 to 40, the Lobby's
        // whole width, and y 0 to 4.
        floor.layer = LayerMask.NameToLayer("L_FREEZE");
        floor.GetComponent<BoxCollider2D>().size = new Vector2(40, 4);
        floor.tag = "Collider";

        // The elevator the go-to-scene buttons ask about.
        var elevator = Make("Elevator", world, new Vector3(36, 4, 0)).AddComponent<Elevator>();
        // The doors are placed relative to the elevator at (36, 4), so in world space the down
        // door is at y 4 and the up door at y 10.
        elevator.downDoor = Door("DownDoor", elevator.transform, new Vector3(0, 0, 0));
        elevator.upDoor = Door("UpDoor", elevator.transform, new Vector3(0, 6, 0));

        // A go-to-scene button on the main menu that leads to the Lobby.
        var go = Prop("ButtonLobby", world, new Vector3(-20, 6, 0));
        // These buttons are Props built with no target tags, so no container takes them.
        go.gameObject.AddComponent<ButtonGoToScene>().GoToScene = UScene.Type.Lobby;
        // And one in the Lobby back to the main menu.
        var back = Prop("ButtonMainMenu", world, new Vector3(12, 12, 0));
        back.gameObject.AddComponent<ButtonGoToScene>().GoToScene = UScene.Type.MainMenu;

        // A prop and a container that takes it.
        Prop("Cup", world, new Vector3(16, 5, 0), TagName.Decoration);
        var shelf = Container("Shelf", world, new Vector3(22, 6, 0), TagName.Decoration, new Vector2(2, 2));
        shelf.goToAnchorX = true;
        shelf.goToAnchorY = true;

        // A locked item, bought with three stars.
        var hat = Prop("LockedHat", world, new Vector3(30, 5, 0)).gameObject.AddComponent<MenuLockItem>();
        // The lock sits on a plain prop here, whereas Garment and Character add MenuLockItem with
        // its default values.
        hat.IsLocked = true;
        hat.Price = 3;

        // The shelf place where a won red flower shows.
        redFlowerPlace = Make("RedFlowerPlace", world, new Vector3(60, 6, 0), typeof(SpriteRenderer)).AddComponent<GiftPlace>();
        // At x 60 the flower place falls inside the Flowerstore range of 50 to 80, not in the
        // Lobby.
        redFlowerPlace.GetComponent<SpriteRenderer>().sprite = Sprite("RedFlowerPlace");

        // The place characters are parked in the menu view, far from the house.
        var menuPosition = Make("MenuPosition", null, new Vector3(-100, 0, 0)).transform;
        // A mother in the Lobby, kept in place at start as the Bride is.
        Character("Bride", CharController.CharacterType.MOM, world, new Vector3(12, 4, 0), menuPosition);

        // A dress that fits mothers and fathers.
        Garment("Dress", world, new Vector3(18, 5, 0), CharController.CharacterType.MOM, CharController.CharacterType.DAD);

        // Seven heart spots, one for each heart the game hands out: Heart, Heart2 to Heart7.
        var spots = new[] { new Vector3(26, 8, 0), new Vector3(4, 9, 0), new Vector3(8, 12, 0), new Vector3(16, 10, 0),
            new Vector3(20, 12, 0), new Vector3(30, 11, 0), new Vector3(34, 8, 0) };
        // Index 0 is named Heart and any other index i is named Heart followed by i + 1, so i = 1
        // gives Heart2 and i = 6 gives Heart7.
        for (int i = 0; i < spots.Length; i++)
        {
            var heart = Prop(i == 0 ? "Heart" : "Heart" + (i + 1), world, spots[i]);
            var heartItem = heart.gameObject.AddComponent<HeartItem>();
            // The listener method is named by a string, so StarGo is not checked when this
            // compiles. Each heart calls its own HeartItem.
            heart.gameObject.AddComponent<Clicked>().onClick.AddPersistentListener(heartItem, "StarGo");
        }

        // This call must come after the redFlowerPlace assignment above, because BuildUI sets that
        // place's ob and would hit null without it.
        BuildUI(cam);
    }

    /// <summary>A menu thumbnail: row, picture, the item with its lock overlay (tapping it tries
    /// to unlock) and the stars bar of the price.</summary>
    static GameObject ThumbnailPrefab()
    {
        // The thumbnail is built at the root and nested as Thumbnail, then Picture, then Item,
        // then Lock, with Effect and Stars as children of the lock. The stars bar sits 70 units
        // below the lock's centre.
        var row = MakeUI("Thumbnail", null, Vector2.zero, new Vector2(190, 200));
        var picture = MakeUI("Picture", row.transform, Vector2.zero, new Vector2(190, 200), typeof(RawImage));
        var item = MakeUI("Item", picture.transform, Vector2.zero, new Vector2(190, 200), typeof(Image), typeof(Animator));
        var lockImage = MakeUI("Lock", item.transform, Vector2.zero, new Vector2(120, 120), typeof(Image), typeof(Button));
        var effect = MakeUI("Effect", lockImage.transform, Vector2.zero, new Vector2(120, 120));
        var stars = MakeUI("Stars", lockImage.transform, new Vector2(0, -70), new Vector2(150, 30)).AddComponent<StarsBar>();
        // The single star is a separate root object with a Fill child slightly smaller than it. It
        // is passed through Engine.AsPrefab for StarsBar to use as StarObject.
        var star = MakeUI("Star", null, Vector2.zero, new Vector2(30, 30), typeof(Image));
        MakeUI("Fill", star.transform, Vector2.zero, new Vector2(26, 26), typeof(Image));
        stars.StarObject = Engine.AsPrefab(star);
        stars.Effect = effect;
        stars.LockRenderer = lockImage.GetComponent<Image>();
        stars.Locked = Sprite("locked");
        stars.Unlocked = Sprite("unlocked");
        var mli = item.AddComponent<MenuLayoutItem>();
        mli.animator = item.GetComponent<Animator>();
        // Tapping the lock calls TryToUnlock on the item's MenuLayoutItem, a method named by
        // string.
        lockImage.GetComponent<Button>().onClick.AddPersistentListener(mli, "TryToUnlock");
        // Only one prefab is made, and BuildUI hands this same one to all three layouts.
        return Engine.AsPrefab(row);
    }

    static void BuildUI(Camera cam)
    {
        // The canvas renders through the camera that Build passes in, and it sits on the UI layer.
        var canvasGo = new GameObject("MenuCanvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        canvasGo.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        canvasGo.GetComponent<Canvas>().worldCamera = cam;
        canvasGo.layer = LayerMask.NameToLayer("UI");
        var canvas = canvasGo.transform;

        // Stars counter.
        var stars = MakeUI("Stars", canvas, new Vector2(-560, 420), new Vector2(120, 60), typeof(Animator));
        // The counter sits near the top-left. Its image and text are kept here so MenuCanvas can
        // be given them below.
        var starsImage = MakeUI("StarsImage", stars.transform, Vector2.zero, new Vector2(50, 50), typeof(Image)).GetComponent<Image>();
        var starsText = MakeUI("StarsText", stars.transform, new Vector2(50, 0), new Vector2(60, 50), typeof(Text)).GetComponent<Text>();

        // Layouts.
        var layouts = new List<MenuLayout>();
        // The types and buttonTypes arrays run in parallel, index for index, and layouts is filled
        // in the same order. The button loop relies on this when it gives layouts[i] the button
        // for buttonTypes[i].
        var types = new[] { MenuLayout.LayoutType.CharactersLayout, MenuLayout.LayoutType.ClothesLayout, MenuLayout.LayoutType.GamesLayout };
        var buttonTypes = new[] { MenuButton.ButtonType.Characters, MenuButton.ButtonType.Clothes, MenuButton.ButtonType.Games };
        var itemPrefab = ThumbnailPrefab();
        for (int i = 0; i < 3; i++)
        {
            // All three layouts share one spot, (0, -240) at 1280×240. Each nests Scroll, then
            // Items, and the ScrollRect moves the Scroll object rather than Items.
            var lay = MakeUI(types[i].ToString(), canvas, new Vector2(0, -240), new Vector2(1280, 240), typeof(Image), typeof(ScrollRect), typeof(UItagged));
            var scroll = MakeUI("Scroll", lay.transform, Vector2.zero, new Vector2(1280, 0), typeof(MenuLayoutScroll));
            var items = MakeUI("Items", scroll.transform, Vector2.zero, new Vector2(1280, 200));
            var ml = lay.AddComponent<MenuLayout>();
            ml.layoutType = types[i];
            ml.ItemsTransform = items.transform;
            ml.itemPrefab = itemPrefab;
            lay.GetComponent<ScrollRect>().content = (RectTransform)scroll.transform;
            layouts.Add(ml);
        }
        // The menu bar draws above the layouts.
        var buttons = MakeUI("MenuButtons", canvas, new Vector2(0, -440), new Vector2(1280, 80));
        for (int i = 0; i < 3; i++)
        {
            // The three buttons sit at x -200, 0 and 200, and each layout's ButtonRect is the
            // button with the same index.
            var button = MakeUI(buttonTypes[i] + "Button", buttons.transform, new Vector2(-200 + 200 * i, 0), new Vector2(80, 80), typeof(Image), typeof(MenuButton));
            button.GetComponent<MenuButton>().buttonType = buttonTypes[i];
            layouts[i].ButtonRect = (RectTransform)button.transform;
        }
        // The Home and Reset buttons sit at the right edge, 100 units apart.
        var home = MakeUI("HomeButton", canvas, new Vector2(560, 420), new Vector2(80, 80), typeof(Image), typeof(MenuButton));
        home.GetComponent<MenuButton>().buttonType = MenuButton.ButtonType.GoHome;
        var reset = MakeUI("ResetButton", canvas, new Vector2(560, 320), new Vector2(80, 80), typeof(Image), typeof(MenuButton));
        reset.GetComponent<MenuButton>().buttonType = MenuButton.ButtonType.Reset;

        // The screenshot camera is parked far off at (-100, -100). With size 2 it sees 4 units of
        // height, and it starts inactive.
        var screenshot = Make("ScreenshotCamera", null, new Vector3(-100, -100, -10), typeof(Camera));
        screenshot.GetComponent<Camera>().orthographicSize = 2;
        screenshot.SetActive(false);

        var mc = canvasGo.AddComponent<MenuCanvas>();
        mc.StarsAmmount = starsText;
        mc.StarsImage = starsImage;
        mc.ScreenshotCamera = screenshot.GetComponent<Camera>();
        mc.menuHeight = 2.4f;
        // Each background is a root 2×3 sprite object passed through Engine.AsPrefab.
        GameObject Background(string n) { var b = Make(n, null, Vector3.zero, typeof(SpriteRenderer)); b.GetComponent<SpriteRenderer>().sprite = Sprite(n, 2, 3); return Engine.AsPrefab(b); }
        mc.big_prefab = Background("BigBackground");
        mc.medium_prefab = Background("MediumBackground");
        mc.small_prefab = Background("SmallBackground");
        mc.SwapSpeed = 2;

        // Games layout filler.
        var iconPrefab = Engine.AsPrefab(MakeUI("GameIcon", null, Vector2.zero, new Vector2(140, 140), typeof(Image), typeof(UIButtonIconCrossPromo)));
        // The filler feeds layouts[2], which is the GamesLayout because types lists it third.
        var filler = canvasGo.AddComponent<AddToLayoutExample>();
        filler.prefab = iconPrefab;
        filler.itemsContainer = layouts[2].ItemsTransform;
        // The layout group goes on Items, so icons added there are laid out in a row, 10 units
        // apart.
        filler.itemsContainer.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 10;
        // The parent of Items is the Scroll object made in the layout loop, and that object
        // carries MenuLayoutScroll. Changing that nesting breaks this lookup.
        filler.menuScroll = layouts[2].ItemsTransform.parent.GetComponent<MenuLayoutScroll>();

        // Gift bar with its seven hearts and the bubbles.
        var bar = MakeUI("Giftbar", canvas, new Vector2(600, 0), new Vector2(120, 600), typeof(Animator));
        var barButton = MakeUI("GiftButton", bar.transform, new Vector2(0, 250), new Vector2(100, 100), typeof(Image), typeof(Button));
        var hearts = MakeUI("Hearts", bar.transform, Vector2.zero, new Vector2(100, 400));
        // Seven heart images run from y -180 to 180, 60 units apart, named Heart0 to Heart6.
        for (int i = 0; i < 7; i++)
            MakeUI("Heart" + i, hearts.transform, new Vector2(0, -180 + 60 * i), new Vector2(50, 50), typeof(Image));
        var bubblesGo = MakeUI("Bubbles", canvas, Vector2.zero, new Vector2(600, 300));
        var bubbles = bubblesGo.AddComponent<BubbleManager>();
        // The three bubbles sit at x -200, 0 and 200 inside a 600×300 area.
        bubbles.obj_one = MakeUI("BubbleOne", bubblesGo.transform, new Vector2(-200, 0), new Vector2(150, 150), typeof(Image));
        bubbles.obj_two = MakeUI("BubbleTwo", bubblesGo.transform, new Vector2(0, 0), new Vector2(150, 150), typeof(Image));
        bubbles.obj_three = MakeUI("BubbleThree", bubblesGo.transform, new Vector2(200, 0), new Vector2(150, 150), typeof(Image));
        // The prizes: two flowers and a star.
        foreach (var (name, id) in new[] { ("FlowerRed", 101), ("FlowerBlue", 102), ("StarPrize", 103) })
        {
            // Each prize is a root sprite object made a prefab and listed with its id. Only
            // StarPrize gets StarItem, and FlowerRed also becomes the flower place's object, which
            // needs redFlowerPlace to be set already.
            var prize = Engine.AsPrefab(Make(name, null, Vector3.zero, typeof(SpriteRenderer)));
            prize.GetComponent<SpriteRenderer>().sprite = Sprite(name);
            if (name == "StarPrize") prize.AddComponent<StarItem>();
            bubbles.objects.Add(new BubbleManager.Pair { obj = prize, id = id });
            if (name == "FlowerRed") redFlowerPlace.ob = prize;
        }
        // The parental gate: a sum with three answers.
        var gate = MakeUI("MaturityTest", canvas, Vector2.zero, new Vector2(600, 400), typeof(Image));
        var test = gate.AddComponent<MaturityTest>();
        test.Formula = MakeUI("Formula", gate.transform, new Vector2(0, 100), new Vector2(300, 80), typeof(Text)).GetComponent<Text>();
        var answers = new[] { "A", "B", "C" };
        // Answers A, B and C sit at x -150, 0 and 150. Answer i calls Chose plus its letter and
        // fills text_A, text_B or text_C to match.
        for (int i = 0; i < 3; i++)
        {
            var answer = MakeUI("Answer" + answers[i], gate.transform, new Vector2(-150 + 150 * i, -80), new Vector2(100, 100), typeof(Image), typeof(Button));
            var text = answer.AddComponent<Text>();
            text.raycastTarget = false;
            answer.GetComponent<Button>().onClick.AddPersistentListener(test, "Chose" + answers[i]);
            if (i == 0) test.text_A = text; else if (i == 1) test.text_B = text; else test.text_C = text;
        }
        Make("ParentalControl", null, Vector3.zero, typeof(ParentalControl));

        bubbles.Particles = Engine.AsPrefab(Make("Particles", null, Vector3.zero, typeof(ParticleSystem)));
        var bubbleObjects = new[] { bubbles.obj_one, bubbles.obj_two, bubbles.obj_three };
        // Each bubble gets a Click button, with a Choose button 110 units below it. Both buttons
        // pass i + 1, so BubbleManager sees the bubbles numbered 1 to 3.
        for (int i = 0; i < 3; i++)
        {
            bubbleObjects[i].AddComponent<Button>().onClick.AddPersistentListener(bubbles, "Click", i + 1);
            var choose = MakeUI("Choose", bubbleObjects[i].transform, new Vector2(0, -110), new Vector2(100, 50), typeof(Image), typeof(Button));
            choose.GetComponent<Button>().onClick.AddPersistentListener(bubbles, "Chose", i + 1);
        }
        // Giftbar is given the button's image, the bubble manager and the row of hearts, and the
        // bar button calls its Pressed method.
        var gb = bar.AddComponent<Giftbar>();
        gb.img = barButton.GetComponent<Image>();
        gb.bubbles = bubbles;
        gb.heartsTransform = hearts.transform;
        gb.Distance = 100;
        barButton.GetComponent<Button>().onClick.AddPersistentListener(gb, "Pressed");
    }
}
