/*
 * Drives party-scene props with simulated touches, drags and waits, then checks what the game did
 * through logged sounds, transforms, sprites and active flags. Every test calls StartParty, which
 * starts the party scene, places the Groom and then runs the test's own setup action, so all props
 * exist before the first touch. Afterwards the test finds objects again by name. Repeated
 * PressScreen calls at one point stand for holding a dragged object there, and Lifted turns the
 * wanted pivot position into the finger position that gives it. Sound checks read Host.Log entries
 * that start with a note symbol, and use Host.Count when the number of repeats matters.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;
using Zalmera;
using Scene = Zalmera.Scene;

public class PartyTests : GameTest
{
    /// <summary>
    /// Both the DJ stand container and the disk get this tag, and the drag later seats the disk on
    /// the stand.
    /// </summary>
    const TagName DjTag = (TagName)23;

    /// <summary>Holds the pressed object so that, once it is lifted above the finger, its pivot
    /// is at the point.</summary>
    static Vector3 Lifted(Vector3 point, PickController pc) => new Vector3(point.x, point.y / 0.99f - pc.pickupOffset, 0);

    /// <summary>The party (x 130 to 160) with the Groom at (140, 4).</summary>
    static void StartParty(System.Action extra)
    {
        StartAt(Scene.Type.Party, 130, 160, () =>
        {
            // The Groom's head and right hand are targets later on: drinks and food are held near
            // (140, 5.2), and the basket ends up under "Groom RightHand".
            GameScene.Character("Groom", CharController.CharacterType.DAD, World, new Vector3(140, 4, 0), GameObject.Find("MenuPosition").transform);
            // The test's setup runs after the Groom is made, inside the same StartAt callback, so
            // it can rely on him and on World already existing.
            extra();
        });
    }

    [Fact]
    public void J33_DiskOnTheStandPlaysItsSongAndFlashesTheLightsTakenOffTheMusicResumes()
    {
        StartParty(() =>
        {
            // The stand's 2 by 1 container box sits at (150, 6), which is the last point of the
            // disk's drag.
            GameScene.Container("DjStand", World, new Vector3(150, 6, 0), DjTag, new Vector2(2, 1)).gameObject.AddComponent<DjStand>();
            var disk = GameScene.Prop("DanceDisk", World, new Vector3(152, 3, 0), DjTag).gameObject.AddComponent<Disk>();
            disk.song = DiscoBall.Songs.Dance;
            disk.clip = Resources.Load<AudioClip>("dance song");
            disk.ren = Shown("Label", disk.transform, Vector3.zero).GetComponent<SpriteRenderer>();
            // The ball's ob holds three light sprites, and the test watches ob's active flag. Fog
            // is a bare particle system assigned to the ball.
            var ball = GameScene.Make("DiscoBall", World, new Vector3(145, 14, 0)).AddComponent<DiscoBall>();
            ball.ob = GameScene.Make("BallLights", ball.transform, Vector3.zero);
            for (int i = 0; i < 3; i++) Shown("Light" + i, ball.ob.transform, new Vector3(i - 1, 0, 0), "light");
            ball.fog = GameScene.Make("Fog", ball.transform, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var floor = GameScene.Make("DiscoFloor", World, new Vector3(145, 1, 0)).AddComponent<DiscoFloor>();
            floor.ob = GameScene.Make("FloorLights", floor.transform, Vector3.zero);
        });
        var party = ScreenManager.Instance.GetScene(Scene.Type.Party).controller;
        // Party music plays before any disk is placed. IsPlaying turns false after the drop, which
        // shows that the disk's song has taken over.
        Assert.True(party.IsPlaying);
        var ball = GameObject.Find("DiscoBall").GetComponent<DiscoBall>();
        var label = GameObject.Find("Label").transform;

        Drag(new Vector3(152, 3, 0), new Vector3(151, 5, 0), new Vector3(150, 6, 0));
        Assert.False(party.IsPlaying);
        Assert.Contains("♪ dance song", Host.Log);
        Assert.Equal(new Vector3(1.27f, 1, 1), label.localScale);
        // The lights flip at the song's beat: every 0.15 s for the ball, 0.16 s for the floor.
        var floorLights = GameObject.Find("DiscoFloor").GetComponent<DiscoFloor>().ob;
        // Both flags are sampled right after the drop. At 0.17 s the ball (0.15 s beat) and the
        // floor (0.16 s beat) have each flipped once. At 0.34 s the ball has flipped twice, at
        // 0.15 and 0.30, and is back where it started. The floor is not checked a second time.
        bool lit = ball.ob.activeSelf, floorLit = floorLights.activeSelf;
        Host.Wait(0.17f);
        Assert.NotEqual(lit, ball.ob.activeSelf);
        Assert.NotEqual(floorLit, floorLights.activeSelf);
        Host.Wait(0.17f);
        Assert.Equal(lit, ball.ob.activeSelf);

        // Count is used rather than Contains because "Party music" is already in the log from the
        // scene start. Taking the disk off must add exactly one more entry.
        int before = Host.Count("♪ Party music");
        Drag(new Vector3(150, 6, 0), new Vector3(153, 9, 0));
        Assert.True(party.IsPlaying);
        Assert.Equal(before + 1, Host.Count("♪ Party music"));
        Assert.Equal(Vector3.one, label.localScale);
        // Half a second after removal the lights are expected to stay off and the disk's own
        // AudioController to have stopped. The second lookup reaches BallLights through the
        // hierarchy, which is the same object as ball.ob.
        Host.Wait(0.5f);
        Assert.False(ball.ob.activeSelf);
        Assert.False(GameObject.Find("DiscoBall").transform.Find("BallLights").gameObject.activeSelf);
        Assert.False(GameObject.Find("DanceDisk").GetComponentInChildren<AudioController>().IsPlaying);
    }

    [Fact]
    public void J34_BottlePoursGlassIsDrunkFoodIsEatenStageByStage()
    {
        StartParty(() =>
        {
            // The bottle's tag matches the GlassTop container on the glass. The glass itself
            // carries the mouth and Decoration tags.
            GameScene.Prop("Bottle", World, new Vector3(146, 3, 0), TagName.Chamapgne).gameObject.AddComponent<Wine>();
            var glassPc = GameScene.Prop("Glass", World, new Vector3(150, 3, 0), TagName.CharMouth, TagName.Decoration);
            var glass = glassPc.gameObject.AddComponent<Glass>();
            glass.full = GameScene.Sprite("glass full");
            glass.empty = GameScene.Sprite("glass empty");
            glass.ren = glassPc.MainSprite;
            // The glass starts on the empty sprite, so the switch to the full sprite shows that
            // the pour happened.
            glass.ren.sprite = glass.empty;
            glass.box = GameScene.Container("GlassTop", glassPc.transform, new Vector3(0, 0.4f, 0), TagName.Chamapgne, new Vector2(0.6f, 0.4f)).GetComponent<BoxCollider2D>();
            var food = GameScene.Prop("CakePiece", World, new Vector3(154, 3, 0), TagName.CharMouth).gameObject.AddComponent<FoodItem>();
            food.targetSprite = Shown("Piece", food.transform, Vector3.zero).transform;
            food.spriteStages = new[] { GameScene.Sprite("bitten once"), GameScene.Sprite("bitten twice") };
            GameScene.Container("Tray", World, new Vector3(146, 8, 0), TagName.Decoration, new Vector2(2, 1));
        });
        var bottle = GameObject.Find("Bottle").GetComponent<PickController>();
        var glass = GameObject.Find("Glass").GetComponent<Glass>();
        // top is the GlassTop container's world point: the glass at (150, 3) plus its local offset
        // of 0.4.
        var top = new Vector3(150, 3.4f, 0);

        Host.PressScreen(Pixel(new Vector3(146, 3, 0)));
        // Each press at the same point counts as holding the bottle there. After 40 presses the
        // bottle has tilted to 130 degrees but the glass is still empty, and 50 more presses fill
        // it. Lifted, worked through with a pickupOffset of 0.5: top (150, 3.4) gives a finger y
        // of 3.4 / 0.99 − 0.5 ≈ 2.93.
        for (int i = 0; i < 40; i++) Host.PressScreen(Pixel(Lifted(top, bottle)));
        Assert.Equal(130f, bottle.transform.localEulerAngles.z, 1);
        Assert.Equal(glass.empty, glass.ren.sprite);
        for (int i = 0; i < 50; i++) Host.PressScreen(Pixel(Lifted(top, bottle)));
        Assert.Equal(glass.full, glass.ren.sprite);
        Assert.Contains("♪ pour champagne into glass", Host.Log);
        // The full glass switches off its pour box. The box is expected to be on again once the
        // glass has been drunk.
        Assert.False(glass.box.enabled);
        // Pressing away from the glass while still holding the bottle is expected to set the
        // bottle upright before it is released.
        Host.PressScreen(Pixel(new Vector3(145, 3, 0)));
        Assert.Equal(0f, bottle.transform.localEulerAngles.z, 1);
        Host.ReleaseScreen(Pixel(new Vector3(145, 3, 0)));

        // Held at the Groom's mouth for a second, the glass is drunk; time over the tray first
        // does not count.
        var mouth = new Vector3(140, 5.2f, 0);
        var glassPc = glass.GetComponent<PickController>();
        Host.PressScreen(Pixel(new Vector3(150, 3, 0)));
        // The 90 presses over the tray come first, so the later checks show that drinking time
        // counts only at the mouth. At the mouth, 40 presses start the drinking sound while the
        // glass is still full, and 50 more empty it.
        for (int i = 0; i < 90; i++) Host.PressScreen(Pixel(Lifted(new Vector3(146, 8, 0), glassPc)));
        for (int i = 0; i < 40; i++) Host.PressScreen(Pixel(Lifted(mouth, glassPc)));
        Assert.Contains("♪ drinking 2", Host.Log);
        Assert.Equal(glass.full, glass.ren.sprite);
        for (int i = 0; i < 50; i++) Host.PressScreen(Pixel(Lifted(mouth, glassPc)));
        Assert.Equal(glass.empty, glass.ren.sprite);
        Assert.True(glass.box.enabled);
        Host.ReleaseScreen(Pixel(Lifted(mouth, glassPc)));

        // Food at the mouth loses a stage each second and goes after the last.
        var food = GameObject.Find("CakePiece").GetComponent<FoodItem>();
        var piece = food.targetSprite.GetComponent<SpriteRenderer>();
        var foodPc = food.GetComponent<PickController>();
        Host.PressScreen(Pixel(new Vector3(154, 3, 0)));
        // The 15 presses bring the food to the mouth. From there the stages follow from time
        // alone: "bitten once" after about 1 s, "bitten twice" after 2 s, and the sprite hidden
        // after 3 s.
        for (int i = 0; i < 15; i++) Host.PressScreen(Pixel(Lifted(mouth, foodPc)));
        Host.Wait(1.05f);
        Assert.Equal("bitten once", piece.sprite.name);
        Host.Wait(1f);
        Assert.Equal("bitten twice", piece.sprite.name);
        Host.Wait(1f);
        Assert.False(piece.gameObject.activeSelf);
        Host.ReleaseScreen(Pixel(Lifted(mouth, foodPc)));
        // The piece is removed only after release, and one frame passes before the name lookup is
        // expected to return null.
        Host.Frames();
        Assert.Null(GameObject.Find("CakePiece"));
    }

    [Fact]
    public void J35_FireworksBalloonAndBasket()
    {
        StartParty(() =>
        {
            var box = GameScene.Prop("FireworksBox", World, new Vector3(150, 3, 0)).gameObject.AddComponent<Fireworks>();
            // The spark is made a prefab, so every launch creates a "Spark(Clone)". That name is
            // how the test counts live sparks.
            var spark = Engine.AsPrefab(GameScene.Make("Spark", null, Vector3.zero, typeof(ParticleSystem)));
            var outside = GameScene.Make("Launcher", World, new Vector3(150, 4, 0)).transform;
            box.fires = Enumerable.Range(0, 2).Select(i =>
            {
                // The rockets start at x 148 and x 152 (148 + 4 × i), and they share one Launcher
                // as Outside.
                var f = Shown("Rocket" + i, World, new Vector3(148 + 4 * i, 1, 0)).AddComponent<Firework>();
                f.particle = spark;
                f.Outside = outside;
                return f;
            }).ToArray();
            GameScene.Prop("Balloon", World, new Vector3(135, 3, 0)).gameObject.AddComponent<Baloon>();
            GameScene.Make("Top", World, new Vector3(145, 15, 0), typeof(BoxCollider2D));
            GameScene.Make("Baloons", World, new Vector3(135, 12, 0), typeof(BoxCollider2D));
            var basket = GameScene.Prop("Basket", World, new Vector3(144, 3, 0), TagName.CharHandR);
            basket.gameObject.AddComponent<Particle>().system = new[] { GameScene.Make("Sparkles", basket.transform, Vector3.zero, typeof(ParticleSystem), typeof(ParticleSystemRenderer)).GetComponent<ParticleSystem>() };
            basket.gameObject.AddComponent<Basket>();
        });
        // Fireworks launch, and are ready again after 8 s.
        Host.PressScreen(Pixel(new Vector3(150, 3, 0)));
        Host.ReleaseScreen(Pixel(new Vector3(150, 3, 0)));
        Assert.Contains("♪ fireworks", Host.Log);
        var box = GameObject.Find("FireworksBox").GetComponent<PickController>();
        Assert.False(box.BoxColliderObj.enabled);
        Host.Wait(0.5f);
        Assert.Null(GameObject.Find("Rocket0"));
        // Half a second after launch the rockets are gone and one spark exists for each rocket.
        Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name == "Spark(Clone)"));
        Host.Wait(8f);
        Assert.True(box.BoxColliderObj.enabled);
        // After 8 s the box takes touches again, Rocket0 is back at its start point and no sparks
        // remain.
        Assert.Equal(new Vector3(148, 1, 0), GameObject.Find("Rocket0").transform.position);
        Assert.DoesNotContain(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "Spark(Clone)");

        // The balloon floats, sounds at the top and pops at the bunch.
        var balloon = GameObject.Find("Balloon").GetComponent<PickController>();
        // With a gravity scale of −1 on a non-kinematic body, the balloon rises.
        Assert.False(balloon.RigidbodyObj.isKinematic);
        Assert.Equal(-1f, balloon.RigidbodyObj.gravityScale);
        // SendMessage calls the trigger handler directly, so no physics step is needed. Top gives
        // the ceiling sound, and the Baloons box pops the balloon, which is gone after a frame.
        balloon.SendMessage("OnTriggerEnter2D", GameObject.Find("Top").GetComponent<Collider2D>());
        Assert.Contains("♪ balloon hit the ceiling", Host.Log);
        balloon.SendMessage("OnTriggerEnter2D", GameObject.Find("Baloons").GetComponent<Collider2D>());
        Host.Frames();
        Assert.Null(GameObject.Find("Balloon"));

        // The basket sparkles in a hand and bursts when shaken.
        var sparkles = GameObject.Find("Sparkles").GetComponent<ParticleSystem>();
        // The drag ends at (141.2, 4), near the Groom at (140, 4), and the basket is expected to
        // be parented to his right hand with sparkles on.
        Drag(new Vector3(144, 3, 0), new Vector3(142, 4, 0), new Vector3(141.2f, 4, 0));
        Assert.Equal("Groom RightHand", GameObject.Find("Basket").transform.parent.name);
        Assert.True(sparkles.emission.enabled);
        // Pressing the held basket turns emission off, and moving it to x 144 turns emission back
        // on. After a tiny further move and 0.6 s without moving, emission is off again.
        Host.PressScreen(Pixel(new Vector3(141.2f, 4, 0)));
        Assert.False(sparkles.emission.enabled);
        Host.PressScreen(Pixel(new Vector3(144, 4, 0)));
        Assert.True(sparkles.emission.enabled);
        Host.PressScreen(Pixel(new Vector3(144.1f, 4, 0)));
        Host.Wait(0.6f);
        Assert.False(sparkles.emission.enabled);
        Host.ReleaseScreen(Pixel(new Vector3(144.1f, 4, 0)));
    }

    [Fact]
    public void J35_BellRingsMicTiltsInItsStandArrowBlinks()
    {
        StartParty(() =>
        {
            var ropePc = GameScene.Prop("BellRope", World, new Vector3(134, 10, 0));
            // With disableMove set, the rope stays in place, so a tap acts as a pull rather than
            // the start of a drag.
            ropePc.disableMove = true;
            var bell = ropePc.gameObject.AddComponent<Bell>();
            bell.bell = Shown("Bell", World, new Vector3(134, 13, 0));
            bell.time = 1;
            GameScene.Prop("Mic", World, new Vector3(150, 3, 0), TagName.Mic).gameObject.AddComponent<Mic>();
            GameScene.Container("MicStand", World, new Vector3(154, 6, 0), TagName.Mic, new Vector2(1, 1));
            var arrow = Shown("Arrow", World, new Vector3(145, 12, 0), "arrow one").AddComponent<Arrow>();
            arrow.s1 = GameScene.Sprite("arrow one");
            arrow.s2 = GameScene.Sprite("arrow two");
            arrow.wait = 0.5f;
        });
        var rope = GameObject.Find("BellRope").transform;
        var bell = GameObject.Find("Bell").transform;
        Host.PressScreen(Pixel(new Vector3(134, 10, 0)));
        Host.ReleaseScreen(Pixel(new Vector3(134, 10, 0)));
        Assert.Equal(1, Host.Count("♪ ring church bell"));
        // After 0.3 s the bell has swung away from x 134 and the rope has dropped below y 10. A
        // second pull during the swing must not ring again.
        Host.Wait(0.3f);
        Assert.NotEqual(134f, bell.position.x);
        Assert.True(rope.position.y < 10f);
        Host.PressScreen(Pixel(rope.position));
        Host.ReleaseScreen(Pixel(rope.position));
        Assert.Equal(1, Host.Count("♪ ring church bell"));
        // By 3 s the bell and rope are back at rest, checked to 2 and 1 decimal places.
        Host.Wait(3f);
        Assert.Equal(134f, bell.position.x, 2);
        Assert.Equal(10f, rope.position.y, 1);

        var mic = GameObject.Find("Mic").transform;
        Drag(new Vector3(150, 3, 0), new Vector3(152, 5, 0), new Vector3(154, 6, 0));
        Assert.Equal("MicStand", mic.parent.name);
        // Dropped on its stand, the mic sits at 295 degrees. Pressing it sets it back to 0 while
        // it is held.
        Assert.Equal(295f, mic.eulerAngles.z, 1);
        Host.PressScreen(Pixel(mic.position));
        Assert.Equal(0f, mic.eulerAngles.z, 1);
        Host.ReleaseScreen(Pixel(mic.position));

        var arrow = GameObject.Find("Arrow").GetComponent<SpriteRenderer>();
        Assert.Equal("arrow one", arrow.sprite.name);
        Host.Wait(0.5f);
        // The test reads the sprite after the first 0.5 s and expects a change after the next 0.5
        // s, so it passes whichever sprite the first step shows.
        string first = arrow.sprite.name;
        Host.Wait(0.5f);
        Assert.NotEqual(first, arrow.sprite.name);
    }

    [Fact]
    public void J43_TheReflectionShowsOnlyWhileTheMirrorIsInView()
    {
        StartParty(() =>
        {
            var mirror = Shown("Mirror", World, new Vector3(150, 10, 0)).AddComponent<Mirror>();
            mirror.toDisable = Shown("Reflection", mirror.transform, Vector3.zero);
        });
        Host.Frames();
        // The reflection is kept as a reference because GameObject.Find skips inactive objects,
        // and the lobby switches it off.
        var reflection = GameObject.Find("World").transform.Find("Mirror/Reflection").gameObject;
        Assert.True(reflection.activeSelf);
        ScreenManager.Instance.GoToScene(Scene.Type.Lobby);
        Host.Frames();
        Assert.False(reflection.activeSelf);
        ScreenManager.Instance.GoToScene(Scene.Type.Party);
        Host.Frames();
        Assert.True(reflection.activeSelf);
    }
}
