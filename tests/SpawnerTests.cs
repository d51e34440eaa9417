/*
 * Exercises ObjectSpawner options and small container, pick and audio helper components in the
 * wedding store between x 210 and 240. Spawner builds a fixed prop carrying an ObjectSpawner whose
 * prefabs come from Prefabs, and each test then sets the flags under test. The tests act through
 * taps, drags, presses, waits and Physics2D.Land. They check hierarchy, spawned names ending in
 * "(Clone)", scales, sorting layers, collider flags and logged sounds. Several checks depend on a
 * frame passing before a removed object is gone.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host;
using Zalmera;
using Scene = Zalmera.Scene;

public class SpawnerTests : GameTest
{
    /// <summary>
    /// Each name becomes a prop that Engine.AsPrefab turns into a prefab. Its PickController is
    /// returned, and instances of it come out named with "(Clone)".
    /// </summary>
    static PickController[] Prefabs(params string[] names) => names.Select(n => Engine.AsPrefab(GameScene.Prop(n, null, Vector3.zero).gameObject).GetComponent<PickController>()).ToArray();

    static ObjectSpawner Spawner(string name, Vector3 at, params string[] prefabs)
    {
        var pc = GameScene.Prop(name, World, at);
        // With disableMove set, the spawner stays put, so a tap on it asks for a spawn rather than
        // starting a drag.
        pc.disableMove = true;
        var s = pc.gameObject.AddComponent<ObjectSpawner>();
        s.prefabToSpawn = Prefabs(prefabs);
        return s;
    }


    [Fact]
    public void J41_SpawnersInOrderInPlaceCountedOnlyIfEmptyTimedAndAfterDestroy()
    {
        StartAt(Scene.Type.WeddingStore, 210, 240, () =>
        {
            // The tray takes several objects, so every cup the stack spawns can sit in it side by
            // side.
            var tray = GameScene.Container("Tray", World, new Vector3(218, 10, 0), (TagName)27, new Vector2(2, 1));
            tray.AcceptMultipleObj = true;
            var cups = Spawner("CupStack", new Vector3(216, 4, 0), "RedCup", "BlueCup");
            // Three spawns from two prefabs: the order cycles Red, Blue, Red, and a fourth tap
            // adds nothing.
            cups.nrOfSpawns = 3;
            cups.generateInThis = tray.transform;

            var dish = GameScene.Container("Dish", World, new Vector3(222, 10, 0), (TagName)27, new Vector2(1, 1));
            dish.AcceptMultipleObj = true;
            var soap = Spawner("SoapBox", new Vector3(222, 4, 0), "Soap");
            soap.infiniteStack = true;
            // With spawnOnlyIfEmpty, a tap spawns soap only while the dish holds nothing, so the
            // second tap leaves one child.
            soap.spawnOnlyIfEmpty = true;
            soap.generateInThis = dish.transform;

            var hook = Spawner("BalloonHook", new Vector3(234, 12, 0), "Balloon");
            hook.infiniteStack = true;
            hook.spawnWhenDistoryed = true;
            hook.respawnTimer = 0.5f;
            // The first balloon hangs 4 below the hook at y 12, which puts it at world (234, 8),
            // where it is tapped later.
            var first = GameScene.Prop("FirstBalloon", hook.transform, Vector3.zero);
            first.transform.localPosition = new Vector3(0, -4, 0);
            first.gameObject.AddComponent<DestroyOnPick>();
        });
        var tray = GameObject.Find("Tray").transform;
        for (int i = 0; i < 4; i++) Tap(new Vector3(216, 4, 0));
        Assert.Equal(new[] { "RedCup(Clone)", "BlueCup(Clone)", "RedCup(Clone)" }, tray.Cast<Transform>().Select(t => t.name).ToArray());
        // Spawned objects carry generated = true.
        Assert.True(tray.GetChild(0).GetComponent<PickController>().generated);

        var dish = GameObject.Find("Dish").transform;
        Tap(new Vector3(222, 4, 0));
        Tap(new Vector3(222, 4, 0));
        Assert.Equal(1, dish.childCount);

        // The timed spawn comes by itself, on the freeze layer, its wait after its own start
        // however long the game has run.
        Host.Wait(30f);
        var clock = Spawner("CookieOven", new Vector3(228, 4, 0), "Cookie");
        clock.nrOfSpawns = 1;
        clock.SpawnOnTime = true;
        // WaitToSpawn has both components at 1. The cookie is absent after one frame and present,
        // on the freeze layer, 1.6 s later.
        clock.WaitToSpawn = new Vector2(1, 1);
        Host.Frames();
        Assert.Null(GameObject.Find("Cookie(Clone)"));
        Host.Wait(1.6f);
        Assert.True(GameObject.Find("Cookie(Clone)").GetComponent<PickController>().onFreezeLayer);

        // A balloon taken off the hook is gone on release, and a new one hangs there after 0.5 s.
        Tap(new Vector3(234, 8, 0));
        Host.Frames();
        Assert.Null(GameObject.Find("FirstBalloon"));
        Host.Wait(0.6f);
        Assert.Equal("Balloon(Clone)", GameObject.Find("BalloonHook").transform.GetChild(0).name);
    }

    [Fact]
    public void J41_PileSpawnerGivesARandomObjectInHandShrinksAndRefills()
    {
        StartAt(Scene.Type.WeddingStore, 210, 240, () =>
        {
            var pile = Spawner("FlowerPile", new Vector3(220, 4, 0), "Rose", "Tulip");
            pile.infiniteStack = true;
            pile.generateInHand = true;
            pile.random = true;
            for (int i = 0; i < 2; i++)
                GameScene.Make("PileFlower" + i, pile.transform, new Vector3(0, 0.2f * i, 0), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = GameScene.Sprite("pile flower");
        });
        var pile = GameObject.Find("FlowerPile").transform;
        Host.PressScreen(Pixel(new Vector3(220, 4, 0)));
        Host.Frames();
        // With generateInHand, the press puts a new Rose or Tulip clone, chosen at random,
        // straight into the hand as the top-most held object.
        var held = InputManager.Instance.TopMost;
        Assert.True(held.name == "Rose(Clone)" || held.name == "Tulip(Clone)");
        Assert.False(pile.Find("PileFlower1").gameObject.activeSelf);
        // Moving the finger carries the object off, with no parent. After release nothing is held.
        Host.PressScreen(Pixel(new Vector3(225, 8, 0)));
        Assert.Null(held.transform.parent);
        Host.ReleaseScreen(Pixel(new Vector3(225, 8, 0)));
        Assert.Null(InputManager.Instance.TopMost);

        // The second touch empties the pile and the spawner stops taking touches.
        Tap(new Vector3(220, 4, 0));
        Assert.False(pile.Find("PileFlower0").gameObject.activeSelf);
        Assert.False(pile.GetComponent<BoxCollider2D>().enabled);
        Host.Wait(60f);
        Assert.True(pile.Find("PileFlower0").gameObject.activeSelf);
        Assert.True(pile.GetComponent<BoxCollider2D>().enabled);
    }
}

public class HelperTests : GameTest
{
    [Fact]
    public void J42_ContainerHelpersScaleStackFillPushAndDisableSockets()
    {
        StartAt(Scene.Type.WeddingStore, 210, 240, () =>
        {
            var vase = GameScene.Container("Vase", World, new Vector3(217, 10, 0), (TagName)28, new Vector2(1, 1));
            // A Vase scaler height of 5 makes the lily, with its tall stem, shrink below scale 1
            // inside it. Dragged out, the lily is back at scale 1.
            vase.gameObject.AddComponent<Scaler>().Height = 5;
            var cup = GameScene.Container("CupHolder", World, new Vector3(220, 10, 0), (TagName)29, new Vector2(1, 1));
            var scaler = cup.gameObject.AddComponent<Scaler>();
            // A Simple scaler sets the held mug to scale (0.5, 0.5, 1) and moves its sprite to the
            // S_OVERUI layer.
            scaler.Simple = true;
            scaler.Height = 0.5f;
            scaler.SortLayer = "S_OVERUI";
            var lily = GameScene.Prop("Lily", World, new Vector3(217, 4, 0), (TagName)28);
            GameScene.Make("Stem", lily.transform, new Vector3(0, 2, 0), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = GameScene.Sprite("stem", 1, 6);
            GameScene.Prop("Mug", World, new Vector3(220, 4, 0), (TagName)29);

            var socket = GameScene.Container("Socket", World, new Vector3(224, 10, 0), (TagName)30, new Vector2(1, 1));
            var other = GameScene.Container("OtherSocket", World, new Vector3(226, 10, 0), (TagName)30, new Vector2(1, 1));
            // While the socket holds the plug, OtherSocket is switched off. Taking the plug out
            // turns it back on.
            socket.gameObject.AddComponent<DisableCollidersWhenInSocket>().DisableThese = new[] { other };
            socket.gameObject.AddComponent<ContainerRcv>();
            GameScene.Prop("Plug", World, new Vector3(224, 4, 0), (TagName)30);

            var shelf = GameScene.Make("StackShelf", World, new Vector3(229, 1, 0), typeof(BoxCollider2D));
            shelf.GetComponent<BoxCollider2D>().size = new Vector2(4, 1);
            // Plates landing on this shelf are expected to become its children and turn kinematic.
            // The second plate sits at local z −0.6.
            shelf.AddComponent<MakeKinematic>();
            GameScene.Prop("Plate1", World, new Vector3(229, 3, 0));
            GameScene.Prop("Plate2", World, new Vector3(230.5f, 5, 0));

            var bin = GameScene.Make("Bin", World, new Vector3(233, 1, 0), typeof(BoxCollider2D));
            bin.GetComponent<BoxCollider2D>().size = new Vector2(2, 1);
            // Colliding with the bin puts things into BinInside, which takes several objects. The
            // Kid is expected to stay outside it with a dynamic body.
            bin.AddComponent<CollisionAddContainer>().con = GameScene.Container("BinInside", World, new Vector3(233, 0.8f, 0), (TagName)31, new Vector2(1, 0.5f));
            bin.GetComponent<CollisionAddContainer>().con.AcceptMultipleObj = true;
            GameScene.Prop("Paper", World, new Vector3(233, 4, 0));
            GameScene.Character("Kid", CharController.CharacterType.BOY, World, new Vector3(232, 8, 0), GameObject.Find("MenuPosition").transform).visibilityPrefab = null;

            var area = GameScene.Make("DoorWay", World, new Vector3(217, 1, 0), typeof(BoxCollider2D));
            area.GetComponent<BoxCollider2D>().isTrigger = true;
            // A box left inside the trigger is pushed from x 217 to 217.24 and put on the freeze
            // layer.
            area.AddComponent<PushoutArea>();
            GameScene.Prop("Box", World, new Vector3(217, 2.5f, 0));

            var shredder = GameScene.Container("Shredder", World, new Vector3(234, 12, 0), (TagName)32, new Vector2(1, 1));
            // Both letters must still exist right after their drops, because each goes only when
            // its move ends. After 20 frames both are destroyed.
            shredder.moveAnimation = shredder.destroyObj = shredder.AcceptMultipleObj = true;
            GameScene.Prop("Letter1", World, new Vector3(230, 12, 0), (TagName)32);
            GameScene.Prop("Letter2", World, new Vector3(232, 12, 0), (TagName)32);
        });
        var lily = GameObject.Find("Lily").transform;
        Drag(new Vector3(217, 4, 0), new Vector3(217, 8, 0), new Vector3(217, 10, 0));
        // Two frames pass before the lily's scale is read.
        Host.Frames(2);
        Assert.Equal("Vase", lily.parent.name);
        Assert.True(lily.localScale.x < 1);
        Drag(lily.position, new Vector3(219, 12, 0));
        Assert.Equal(Vector3.one, lily.localScale);

        var mug = GameObject.Find("Mug");
        Drag(new Vector3(220, 4, 0), new Vector3(220, 8, 0), new Vector3(220, 10, 0));
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), mug.transform.localScale);
        Assert.Equal("S_OVERUI", mug.GetComponent<SpriteRenderer>().sortingLayerName);

        var other = GameObject.Find("OtherSocket");
        Drag(new Vector3(224, 4, 0), new Vector3(224, 8, 0), new Vector3(224, 10, 0));
        Assert.False(other.activeSelf);
        Drag(new Vector3(224, 10, 0), new Vector3(222, 12, 0));
        Assert.True(other.activeSelf);

        // Plates landing on the shelf stack on it.
        Physics2D.Land(GameObject.Find("Plate1"));
        Host.Frames();
        Physics2D.Land(GameObject.Find("Plate2"));
        Host.Frames();
        var shelf = GameObject.Find("StackShelf").transform;
        Assert.Equal(2, shelf.childCount);
        Assert.Equal(-0.6f, shelf.GetChild(1).localPosition.z, 3);
        Assert.True(shelf.GetChild(1).GetComponent<Rigidbody2D>().isKinematic);

        // Paper hitting the bin goes in; a child falls through.
        var kid = GameObject.Find("Kid");
        Physics2D.Land(kid);
        Assert.NotEqual("BinInside", kid.transform.parent?.name);
        Assert.False(kid.GetComponent<Rigidbody2D>().isKinematic);
        Physics2D.Land(GameObject.Find("Paper"));
        Assert.Equal("BinInside", GameObject.Find("Paper").transform.parent.name);

        // Something left in the doorway is pushed out.
        var box = GameObject.Find("Box").transform;
        Physics2D.Land(box.gameObject);
        Assert.Equal(217.24f, box.position.x, 3);
        Assert.True(box.GetComponent<PickController>().onFreezeLayer);

        // Two letters dropped into the shredder one after the other each go at the end of its move.
        var letters = new[] { GameObject.Find("Letter1"), GameObject.Find("Letter2") };
        Drag(new Vector3(230, 12, 0), new Vector3(234, 12, 0));
        Drag(new Vector3(232, 12, 0), new Vector3(234, 12, 0));
        Assert.True(letters[0] != null && letters[1] != null);
        Host.Frames(20);
        Assert.True(letters[0] == null && letters[1] == null);
    }

    [Fact]
    public void J42_PickHelpersDestroyButtonDownChildSortingAndSounds()
    {
        StartAt(Scene.Type.WeddingStore, 210, 240, () =>
        {
            GameScene.Prop("Napkin", World, new Vector3(217, 4, 0)).gameObject.AddComponent<DestroyOnPick>();
            var bell = GameScene.MakeUI("ServiceBell", GameObject.Find("MenuCanvas").transform, new Vector2(0, 300), new Vector2(80, 80), typeof(Image)).AddComponent<ButtonDown>();
            var chime = GameScene.Make("Chime", World, Vector3.zero).AddComponent<AudioHelper>();
            chime.clip = Resources.Load<AudioClip>("service bell");
            bell.onDown.AddPersistentListener(chime, "Play");
            var lamp = GameScene.Prop("Lamp", World, new Vector3(220, 4, 0));
            GameScene.Make("Shade", lamp.transform, new Vector3(0, 0.5f, 0), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = GameScene.Sprite("shade");
            lamp.gameObject.AddComponent<UpdateChildsLayers>();
            var rattle = GameScene.Prop("Rattle", World, new Vector3(226, 4, 0));
            var sound = rattle.gameObject.AddComponent<AudioHelper>();
            sound.clip = Resources.Load<AudioClip>("rattle");
            sound.PlayOnMouseDown = true;
            sound.type = SoundManager.SoundType.Effect;
        });
        var napkin = GameObject.Find("Napkin");
        // The napkin is hidden as soon as it is pressed, and it is destroyed one frame after
        // release.
        Host.PressScreen(Pixel(new Vector3(217, 4, 0)));
        Assert.False(napkin.activeSelf);
        Host.ReleaseScreen(Pixel(new Vector3(217, 4, 0)));
        Host.Frames();
        Assert.True(napkin == null);

        // The click at (640, 780) is expected to reach ServiceBell, whose onDown calls the chime's
        // Play and logs one "service bell".
        Host.Click(new Vector2(640, 780));
        Assert.Equal(1, Host.Count("♪ service bell"));

        var lamp = GameObject.Find("Lamp");
        var shade = lamp.transform.Find("Shade").GetComponent<SpriteRenderer>();
        Host.PressScreen(Pixel(new Vector3(220, 4, 0)));
        // While the lamp is held, its child shade is on S_DRAG. After the drop, the shade copies
        // the lamp's layer and order.
        Assert.Equal("S_DRAG", shade.sortingLayerName);
        Host.PressScreen(Pixel(new Vector3(221, 8, 0)));
        Host.ReleaseScreen(Pixel(new Vector3(221, 8, 0)));
        Assert.Equal(lamp.GetComponent<SpriteRenderer>().sortingLayerName, shade.sortingLayerName);
        Assert.Equal(lamp.GetComponent<SpriteRenderer>().sortingOrder, shade.sortingOrder);

        // PlayOnMouseDown plays the rattle on the press itself, before release.
        Host.PressScreen(Pixel(new Vector3(226, 4, 0)));
        Assert.Equal(1, Host.Count("♪ rattle"));
        Host.ReleaseScreen(Pixel(new Vector3(226, 4, 0)));

        // AudioHelper.Play blocks a second play until the clip ends, then reports completion.
        var chime = GameObject.Find("Chime").GetComponent<AudioHelper>();
        // The wait lets the first chime end. Two Plays in a row then add only one log entry, which
        // makes two in all.
        Host.Wait(1.1f);
        int done = 0;
        chime.onCompleted.AddListener(() => done++);
        chime.Play();
        chime.Play();
        Assert.Equal(2, Host.Count("♪ service bell"));
        Host.Wait(1.1f);
        Assert.Equal(1, done);
        // Play followed by Stop gives no completion.
        chime.Play();
        chime.Stop();
        Host.Wait(1.1f);
        Assert.Equal(1, done);

        // Played again half a second after a Stop, it completes a clip's length after that play.
        chime.Play();
        chime.Stop();
        Host.Wait(0.5f);
        chime.Play();
        Host.Wait(0.6f);
        Assert.Equal(1, done);
        Assert.False(chime.stoped);
        Host.Wait(0.5f);
        Assert.Equal(2, done);
    }

    [Fact]
    public void J42_AudioControllerIn3DWithDelayAndFade()
    {
        StartAt(Scene.Type.WeddingStore, 210, 240, () => { });
        var far = GameScene.Make("Speaker", World, new Vector3(229, 5, 0)).transform;
        // Nothing is logged at once and "applause" appears by 0.55 s. The controller is placed at
        // the camera's z, with spatialBlend 1 and maxDistance 50.
        var c = SoundManager.Instance.Play(SoundManager.SoundType.Effect, "applause", 0.8f, false, true, true, 0.5f, far);
        Assert.DoesNotContain("♪ applause", Host.Log);
        Assert.Equal(Camera.main.transform.position.z, c.transform.position.z);
        Assert.Equal(1f, c.GetComponent<AudioSource>().spatialBlend);
        Assert.Equal(50f, c.GetComponent<AudioSource>().maxDistance);
        Host.Wait(0.55f);
        Assert.Contains("♪ applause", Host.Log);
        Assert.True(c.IsPlaying);

        // A clip limit keeps the same clip from starting again too soon; an idle controller is reused.
        Assert.Null(SoundManager.Instance.Play(SoundManager.SoundType.Effect, "applause", cliplimit: 2));
        Host.Wait(2f);
        Assert.Same(c, SoundManager.Instance.Play(SoundManager.SoundType.Effect, "applause"));

        // 10 frames into FadeTo(0, 1), the volume is between 0.5 and 0.6. After 12 more frames,
        // the AudioSource volume reads 1 again.
        c.FadeTo(0, 1);
        Host.Frames(10);
        Assert.InRange(c.Volume, 0.5f, 0.6f);
        Host.Frames(12);
        Assert.Equal(1f, c.GetComponent<AudioSource>().volume);
    }
}
