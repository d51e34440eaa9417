/*
 * Drives a built cake shop through simulated presses, drags, taps and waits, then checks what the
 * cake, slices, decorations, tools and belt do. Each test calls StartShop, which passes
 * BuildCakeShop to StartAt as the scene setup, so every object the tests look up by name is made
 * there. The cake is not in the scene at the start. It is the prefab of the rig on the stand, and
 * Cake reads it as the stand's first child, so it can only be read after a slice has been pressed.
 * The tests give world points, which Pixel turns into screen pixels for each press.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Host;
using Zalmera;
using Scene = Zalmera.Scene;

public class CakeTests : GameTest
{
    /// <summary>
    /// The stand container's tag is a cast number rather than a named TagName member.
    /// </summary>
    const TagName StandTag = (TagName)21;

    /// <summary>
    /// Takes the SpriteRenderer of the object that Shown makes and sets whether it starts enabled.
    /// BuildCakeShop passes false for the three slice previews, which must stay hidden until a
    /// slice is pressed.
    /// </summary>
    static SpriteRenderer Renderer(string name, Transform parent, Vector3 at, bool enabled = true)
    {
        var r = Shown(name, parent, at).GetComponent<SpriteRenderer>();
        r.enabled = enabled;
        return r;
    }

    /// <summary>
    /// Builds one pickable slice with two decoration containers. The spot takes a single
    /// Decoration, and the free spot takes any number of FreeDecoration items. Decorations lists
    /// them in that order. TopDecorations sits 0.5 above the slice, and J30 expects a topping's
    /// height to match it.
    /// </summary>
    static CakeSlice Slice(string name, CakeSlice.SliceType type, Vector3 at)
    {
        var pc = GameScene.Prop(name, World, at, TagName.Cake);
        var slice = pc.gameObject.AddComponent<CakeSlice>();
        slice.type = type;
        slice.renderer = pc.MainSprite;
        var spot = GameScene.Container(name + " Spot", pc.transform, new Vector3(-0.3f, 0.2f, 0), TagName.Decoration, new Vector2(0.4f, 0.4f));
        spot.gameObject.AddComponent<SpriteRenderer>().sprite = GameScene.Sprite("spot");
        var free = GameScene.Container(name + " FreeSpot", pc.transform, new Vector3(0.3f, 0.2f, 0), TagName.FreeDecoration, new Vector2(0.4f, 0.4f));
        free.AcceptMultipleObj = true;
        slice.Decorations = new[] { spot.GetComponent<BoxCollider2D>(), free.GetComponent<BoxCollider2D>() };
        slice.TopDecorations = GameScene.Make(name + " Top", pc.transform, new Vector3(0, 0.5f, 0)).transform;
        return slice;
    }

    /// <summary>The cake shop (x 90 to 120): the stand at (100, 4) that makes cakes, slice piles
    /// at x 110 and 113, a heart topper, decorations, a piping bag, a holder over the cake and the
    /// belt that takes cakes to the counter.</summary>
    static void BuildCakeShop()
    {
        // The floor is centred at x 105 and is 30 wide, so it spans x 90 to 120, the same range
        // StartShop gives StartAt.
        var floor = GameScene.Make("ShopFloor", World, new Vector3(105, 1, 0), typeof(BoxCollider2D));
        floor.layer = LayerMask.NameToLayer("L_FREEZE");
        floor.GetComponent<BoxCollider2D>().size = new Vector2(30, 2);

        // The cake is made with no parent and only serves as the rig's prefab. J30 later finds the
        // copy as the stand's first child.
        var cake = GameScene.Make("Cake", null, Vector3.zero);
        cake.layer = LayerMask.NameToLayer("L_PICK");
        cake.AddComponent<SpriteRenderer>().sprite = GameScene.Sprite("cake plate", 3, 0.4f);
        var cakePc = cake.AddComponent<PickController>();
        cakePc.MainSprite = cake.GetComponent<SpriteRenderer>();
        var setup = cake.AddComponent<CakeSetup>();
        // The slice anchors sit at heights 0.5, 1.5 and 2.5. Each preview renderer shares its
        // anchor's height, so a preview shows where the pressed slice would land.
        setup.bot = Renderer("Bot", cake.transform, new Vector3(0, 0.5f, 0)).gameObject;
        setup.mid = GameScene.Make("Mid", cake.transform, new Vector3(0, 1.5f, 0));
        setup.top = GameScene.Make("Top", cake.transform, new Vector3(0, 2.5f, 0));
        setup.bottom_ren = Renderer("BottomPreview", cake.transform, new Vector3(0, 0.5f, 0), false);
        setup.middle_ren = Renderer("MiddlePreview", cake.transform, new Vector3(0, 1.5f, 0), false);
        setup.top_ren = Renderer("TopPreview", cake.transform, new Vector3(0, 2.5f, 0), false);
        // All placed slices go into this one 3 by 4 container, which is why it accepts several
        // objects. J30 checks that the middle slice's parent is Slots.
        var slots = GameScene.Container("Slots", cake.transform, new Vector3(0, 1.5f, 0), TagName.Cake, new Vector2(3, 4));
        slots.AcceptMultipleObj = true;
        // The eat collider starts off. J32 expects it to be enabled once the belt takes the cake.
        setup.eat = GameScene.Make("Eat", cake.transform, Vector3.zero, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
        setup.eat.enabled = false;

        var stand = GameScene.Container("CakeStand", World, new Vector3(100, 4, 0), StandTag, new Vector2(3, 1));
        var rig = stand.gameObject.AddComponent<CakeRig>();
        rig.prefab = Engine.AsPrefab(cake);

        // The x 110 pile holds a full bottom, middle and top set. The x 113 pile has only a second
        // bottom and a second top, which J30 uses for the refused drops, and J32 expects a used
        // bottom to be replaced at its pile spot.
        Slice("BottomSlice", CakeSlice.SliceType.Bottom, new Vector3(110, 3, 0));
        Slice("MidSlice", CakeSlice.SliceType.Mid, new Vector3(110, 6, 0));
        Slice("TopSlice", CakeSlice.SliceType.Top, new Vector3(110, 9, 0));
        Slice("BottomSlice2", CakeSlice.SliceType.Bottom, new Vector3(113, 3, 0));
        Slice("TopSlice2", CakeSlice.SliceType.Top, new Vector3(113, 9, 0));
        GameScene.Prop("HeartTopper", World, new Vector3(95, 12, 0), TagName.Cake);

        // The star's Decoration renders through its main sprite. J31 expects the spot to show that
        // sprite as a half-transparent preview.
        var star = GameScene.Prop("StarDecoration", World, new Vector3(95, 3, 0), TagName.Decoration);
        star.gameObject.AddComponent<Decoration>().ren = star.MainSprite;

        // The bag's first target only reacts to hovering. The Nozzle is its first child, whose z
        // angle J31 checks at 180 while the bag is held and at 0 after it returns.
        var bag = GameScene.Prop("PipingBag", World, new Vector3(97, 3, 0), TagName.FreeDecoration);
        bag.targetContainers[0].onlyDetectHover = true;
        Renderer("Nozzle", bag.transform, new Vector3(0, -0.4f, 0));
        var cream = bag.gameObject.AddComponent<Cream>();
        cream.prefab = Engine.AsPrefab(GameScene.Prop("CreamBlob", null, Vector3.zero).gameObject);

        // The spoon's first target only reacts to hovering, so it never drops into OverCakeZone.
        // Instead its Holder spawns the Icing prefab at SpoonTip, which J31 expects after the
        // spoon has been held over the zone long enough.
        var zone = GameScene.Container("OverCakeZone", World, new Vector3(100, 9, 0), TagName.OverCake, new Vector2(3, 1));
        var spoon = GameScene.Prop("Spoon", World, new Vector3(117, 12, 0), TagName.OverCake);
        spoon.targetContainers[0].onlyDetectHover = true;
        var holder = spoon.gameObject.AddComponent<Holder>();
        holder.instantiatePos = GameScene.Make("SpoonTip", spoon.transform, new Vector3(0, 0.4f, 0)).transform;
        holder.Prefab = Engine.AsPrefab(GameScene.Prop("Icing", null, Vector3.zero).gameObject);

        // The belt shares the stand's position and gets the stand's transform and container, so it
        // can take the cake off the stand. level100 is the counter at (96, 4), where J32 expects
        // the cake to end up.
        var belt = GameScene.Make("Belt", World, new Vector3(100, 4, 0)).AddComponent<CakeElevator>();
        belt.gameObject.AddComponent<Container>().tag = (TagName)22;
        belt.tr = stand.transform;
        belt.contr = stand;
        belt.collider = GameScene.Make("BeltArea", World, new Vector3(100, 4, 0)).transform;
        belt.level100 = GameScene.Make("Counter", World, new Vector3(96, 4, 0)).transform;
        belt.on = GameScene.Make("SwitchOn", World, Vector3.zero);
        belt.off = GameScene.Make("SwitchOff", World, Vector3.zero);
        // Only the on switch starts active. J32 checks that SwitchOn turns off while the belt runs
        // and comes back on afterwards.
        belt.off.SetActive(false);
        // Pressing the button at (92, 12) calls the belt's Push. J32 presses and releases it
        // there.
        Host.Switch("BeltButton", new Vector3(92, 12, 0), belt, "Push");
    }

    /// <summary>
    /// The shop spans x 90 to 120, and J30 expects the camera at x 105, the middle of that range.
    /// </summary>
    static void StartShop() => StartAt(Scene.Type.CakeShop, 90, 120, BuildCakeShop);

    /// <summary>
    /// GetChild(0) throws when the stand is empty, so this property only works while a cake is on
    /// the stand. J32 reads it again only after a new slice press has made a new cake.
    /// </summary>
    static CakeSetup Cake => GameObject.Find("CakeStand").transform.GetChild(0).GetComponent<CakeSetup>();

    [Fact]
    public void J30_SlicesStackBottomMiddleTopToppingsSitOnTopRemovalIsTopFirst()
    {
        StartShop();
        Assert.Equal(105f, Camera.main.transform.position.x, 2);
        var bottom = GameObject.Find("BottomSlice").GetComponent<PickController>();

        // Pressing a slice makes the cake and previews the slice where it would go.
        Host.PressScreen(Pixel(new Vector3(110, 3, 0)));
        var cake = Cake;
        Assert.True(cake.bottom_ren.enabled);
        Assert.Equal("BottomSlice", cake.bottom_ren.sprite.name);
        // The slice is moved past (104, 5) to (100, 5.5) above the stand and released there.
        // Release hides the preview and places the slice, which then sits exactly on the bot
        // anchor.
        Host.PressScreen(Pixel(new Vector3(104, 5, 0)));
        Host.PressScreen(Pixel(new Vector3(100, 5.5f, 0)));
        Host.ReleaseScreen(Pixel(new Vector3(100, 5.5f, 0)));
        Assert.False(cake.bottom_ren.enabled);
        Assert.Same(bottom, cake.bot_pc);
        Assert.Equal(cake.bot.transform.position, bottom.transform.position);

        Drag(new Vector3(110, 6, 0), new Vector3(104, 6, 0), new Vector3(100, 5.5f, 0));
        Assert.Equal("MidSlice", cake.mid_pc.name);
        // Once the middle slice is on it, the bottom slice's collider is off, so only the top of
        // the stack can be picked.
        Assert.False(cake.bot_pc.BoxColliderObj.enabled);

        // A lower slice than the last one is refused and goes back to its pile.
        Drag(new Vector3(113, 3, 0), new Vector3(104, 6, 0), new Vector3(100, 5.5f, 0));
        Assert.Equal(new Vector3(113, 3, 0), GameObject.Find("BottomSlice2").transform.position);
        Assert.Null(cake.top_pc);

        Drag(new Vector3(110, 9, 0), new Vector3(104, 6, 0), new Vector3(100, 5.5f, 0));
        Assert.Equal("TopSlice", cake.top_pc.name);
        Assert.True(cake.Complete);

        // The cake is full: one more is refused.
        Drag(new Vector3(113, 9, 0), new Vector3(104, 6, 0), new Vector3(100, 5.5f, 0));
        Assert.Equal(new Vector3(113, 9, 0), GameObject.Find("TopSlice2").transform.position);

        // Only the top slice can be taken: a tap on the middle one leaves the cake as it was.
        var mid = cake.mid_pc;
        Tap(mid.transform.position);
        Assert.Same(mid, cake.mid_pc);
        Assert.Same(cake.transform.Find("Slots"), mid.transform.parent);
        Assert.True(cake.Complete);

        // A topping sits on the top slice, and moves down when the top is taken off.
        var heart = GameObject.Find("HeartTopper").transform;
        Drag(new Vector3(95, 12, 0), new Vector3(98, 8, 0), new Vector3(100, 5.5f, 0));
        Assert.Equal(cake.top_pc.GetComponent<CakeSlice>().TopDecorations.position.y, heart.position.y, 3);

        var top = cake.top_pc;
        // The top slice is grabbed 0.3 below its centre and dropped away from the cake at (107,
        // 12). It goes back to its pile at (110, 9), and the middle slice becomes pickable and
        // takes the heart.
        Drag(top.transform.position - new Vector3(0, 0.3f, 0), new Vector3(104, 10, 0), new Vector3(107, 12, 0));
        Assert.Null(cake.top_pc);
        Assert.False(cake.Complete);
        Assert.True(cake.mid_pc.BoxColliderObj.enabled);
        Assert.Equal(cake.mid_pc.GetComponent<CakeSlice>().TopDecorations.position.y, heart.position.y, 3);
        Assert.Equal(new Vector3(110, 9, 0), top.transform.position);
    }

    [Fact]
    public void J31_DecorationsPreviewCreamIsPipedAndAHolderOverTheCakeFillsUp()
    {
        StartShop();
        Drag(new Vector3(110, 3, 0), new Vector3(104, 5, 0), new Vector3(100, 5.5f, 0));
        var spot = GameObject.Find("BottomSlice Spot").GetComponent<SpriteRenderer>();
        float z = spot.transform.position.z;

        // Pressing the star previews it on the spot at alpha 0.5. Moving it away to (95, 6) and
        // releasing clears the preview to alpha 0, and the spot's depth is unchanged.
        Host.PressScreen(Pixel(new Vector3(95, 3, 0)));
        Assert.Equal("StarDecoration", spot.sprite.name);
        Assert.Equal(0.5f, spot.color.a);
        Host.PressScreen(Pixel(new Vector3(95, 6, 0)));
        Host.ReleaseScreen(Pixel(new Vector3(95, 6, 0)));
        Assert.Equal(0f, spot.color.a);
        Assert.Equal(z, spot.transform.position.z, 4);

        // The piping bag drops cream every quarter second over the free spot, then goes home.
        var free = GameObject.Find("BottomSlice FreeSpot").transform;
        var bag = GameObject.Find("PipingBag").transform;
        Host.PressScreen(Pixel(new Vector3(97, 3, 0)));
        Assert.Equal(180f, bag.GetChild(0).eulerAngles.z, 1);
        Host.PressScreen(Pixel(new Vector3(99, 4, 0)));
        // Once the lift above the finger (one unit) is reached, the bag's tip is over the spot.
        var over = new Vector3(free.position.x, free.position.y / 0.99f - 1, 0);
        // Fifty held presses over the free spot are expected to leave exactly two blobs, with a
        // CreamBlob copy as the spot's first child.
        for (int i = 0; i < 50; i++) Host.PressScreen(Pixel(over));
        Assert.Equal(2, free.childCount);
        Assert.StartsWith("CreamBlob", free.GetChild(0).name);
        Host.ReleaseScreen(Pixel(over));
        // After release and half a second, the bag is back at (97, 3) and its nozzle is no longer
        // turned.
        Host.Wait(0.5f);
        Assert.Equal(new Vector3(97, 3, 0), bag.position);
        Assert.Equal(0f, bag.GetChild(0).eulerAngles.z, 1);

        // A holder held over the cake for half a second gets its item.
        var spoon = GameObject.Find("Spoon").GetComponent<Holder>();
        Host.PressScreen(Pixel(new Vector3(117, 12, 0)));
        var zone = new Vector3(100, 9 / 0.99f - 1, 0);
        // Thirty held presses are not enough for the spoon to get its item, but twenty more are.
        // The needed time therefore falls between those two counts.
        for (int i = 0; i < 30; i++) Host.PressScreen(Pixel(zone));
        Assert.Equal(0, spoon.instantiatePos.childCount);
        for (int i = 0; i < 20; i++) Host.PressScreen(Pixel(zone));
        Assert.StartsWith("Icing", spoon.instantiatePos.GetChild(0).name);
        Assert.Contains("♪ drop crunchy or paper 2", Host.Log);
        Host.ReleaseScreen(Pixel(zone));
    }

    [Fact]
    public void J32_TheBeltTakesAnUneatenCakeToTheCounterAndPutsFreshSlicesBack()
    {
        StartShop();
        Drag(new Vector3(110, 3, 0), new Vector3(104, 5, 0), new Vector3(100, 5.5f, 0));
        var cake = Cake;
        // An object is already on the counter before the belt runs. J32 expects it to be gone once
        // the new cake arrives.
        var old = GameScene.Make("OldCake", GameObject.Find("Counter").transform, Vector3.zero);

        Host.PressScreen(Pixel(new Vector3(92, 12, 0)));
        Host.ReleaseScreen(Pixel(new Vector3(92, 12, 0)));
        Assert.Contains("♪ moving_belt_take_cake_in", Host.Log);
        // As soon as the belt starts, the cake has no parent, the on switch is off and the eat
        // collider is on.
        Assert.Null(cake.transform.parent);
        Assert.False(GameObject.Find("World").transform.Find("SwitchOn").gameObject.activeSelf);
        Assert.True(cake.eat.enabled);
        // Only the bottom slice was used, so exactly one fresh bottom copy appears, back at its
        // pile with its collider enabled. Its decoration containers belong to the copy itself, not
        // to the used slice.
        var fresh = Object.FindObjectsOfType<CakeSlice>().Where(s => s.name == "BottomSlice(Clone)").ToArray();
        Assert.Single(fresh);
        Assert.Equal(new Vector3(110, 3, 0), fresh[0].transform.position);
        Assert.True(fresh[0].GetComponent<BoxCollider2D>().enabled);
        Assert.All(fresh[0].Decorations, d => Assert.True(d.transform.IsChildOf(fresh[0].transform)));

        // After 0.8 seconds the cake is a child of Counter at (96, 4), the old object is gone and
        // the stand has no children. After 1.3 seconds more, the on switch is active again.
        Host.Wait(0.8f);
        Assert.Equal("Counter", cake.transform.parent.name);
        Assert.Equal(new Vector3(96, 4, 0), cake.transform.position);
        Assert.True(old == null);
        Assert.Equal(0, GameObject.Find("CakeStand").transform.childCount);
        Host.Wait(1.3f);
        Assert.True(GameObject.Find("World").transform.Find("SwitchOn").gameObject.activeSelf);

        // The next slice press makes a new cake on the stand.
        Drag(fresh[0].transform.position, new Vector3(104, 5, 0), new Vector3(100, 5.5f, 0));
        Assert.NotSame(cake, Cake);
        Assert.Equal("BottomSlice(Clone)", Cake.bot_pc.name);
    }
}
