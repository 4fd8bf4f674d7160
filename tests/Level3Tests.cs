/*
 * Builds the Level3 makeup scene in code and plays it through simulated input. The scene has a
 * MakeUpUI, a tray of five collision tools over face zones, a Spine NPC, a face-brush view, and
 * prefabs for three item trays and a lip-gloss close-up. Build, called through Open, fills the
 * fields below, and the helpers rely on them. Rub, Tray, Lips and PlayAll chain Host drags, clicks
 * and waits. Assertions read slot attachment names, painted pixels, tool flags, shop state and
 * stars.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Level3 (makeup) played as a player would, then the rules they rest on.</summary>
public class Level3Tests : GameTest
{
    MakeUpUI ui;
    GameObject plate, eyes, drawParent;
    FaceBrushView brush;

    /// <summary>
    /// Gives the name of the slot's current attachment, or null when the slot has no attachment.
    /// </summary>
    string Slot(string slot) => ui.makeupNpc.GetComponent<SkeletonAnimation>().skeleton.FindSlot(slot).Attachment?.Name;
    BaseTool Tool(string name) => ui.getTool(name);
    /// <summary>
    /// Gives the screen point of the component's world position.
    /// </summary>
    static Vector2 Scr(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);
    /// <summary>
    /// Gives the first active transform under root, root itself included, whose name matches
    /// exactly. First throws if there is none.
    /// </summary>
    static GameObject Find(Component root, string name) => root.GetComponentsInChildren<Transform>().First(t => t.name == name).gameObject;

    static GameObject At(GameObject parent, string path, float x, float y)
    {
        var go = Child(parent, path);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Collider i sits at local (1 + 2i, 1), so "eyeL" is at (1, 1) and "eyeR" at (3, 1).
    /// </summary>
    static GameObject Zone(GameObject level, string name, params string[] colliders)
    {
        var zone = Child(level, name);
        for (int i = 0; i < colliders.Length; i++) At(zone, colliders[i], 1 + 2 * i, 1).AddComponent<BoxCollider2D>();
        return zone;
    }

    T AddTool<T>(string name, float y, GameObject zone) where T : CollisionTriggerTool
    {
        // Tools are stacked at x = -5 at the given height. Each one's drag trigger point is the
        // tool itself, and rub tools need three rubs.
        var go = At(plate, name, -5, y);
        go.AddComponent<UGUIDrag>().triggerPos = go.transform;
        var tool = go.AddComponent<T>();
        tool.collidersContainer = zone.transform;
        if (tool is RubTool rub) rub.rubCount = 3;
        return tool;
    }

    /// <summary>The Level3 scene: controller, tray of five tools, face zones, character, brush view.</summary>
    void Build(bool levelsBought)
    {
        GameData.Instance.CurrentLevelId = 3;
        // The levels flag is set before the scene exists and decides whether tool 5 is usable.
        UnlockManager.instance.isLevelsUnlocked = levelsBought;
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Scene("/GameLayer");
        Scene("/Canvas/Indicators").AddComponent<Indicators>();
        BuildPrefabs();
        var level = new GameObject("MakeUp");
        // The level stays inactive during wiring, so its components wake only after all references
        // are set.
        level.SetActive(false);
        ui = level.AddComponent<MakeUpUI>();
        plate = Child(level, "toolsPlate");
        ui.toolsPlate = plate.AddComponent<ToolsPlate>();
        ui.toolsPlate.touchBlockLayer = Child(level, "block").transform;
        ui.secondTools = Child(level, "secondTools").AddComponent<SecondTools>();
        ui.secondTools.touchBlockLayer = Child(level, "block2").transform;
        var npc = Child(level, "npc");
        npc.AddComponent<SkeletonAnimation>();
        ui.makeupNpc = npc.AddComponent<MakeupNpc>();
        ui.characterEffect = Child(level, "effect").AddComponent<UIEffect>();
        // The eye zone is kept so a test can check that its colliders are enabled.
        ui.eyeZone = (eyes = Zone(level, "eyeZone", "eyeL", "eyeR")).transform;
        ui.eyeShadowZone = Zone(level, "shadowZone", "eyeshadowL", "eyeshadowR").transform;
        ui.eyeLashZone = Zone(level, "lashZone", "eyeLashL", "eyeLashR").transform;
        ui.drawContentParent = (drawParent = Child(level, "drawParent")).transform;
        // Only the glass tool is given a back reference to the UI. The four rub tools are stored
        // on it by role.
        AddTool<GlassTool>("tool1", 3, eyes).makeUpUI = ui;
        ui.lipglossTool = AddTool<RubTool>("tool2", 1.5f, Zone(level, "lipZone", "lips"));
        ui.eyeshadowTool = AddTool<RubTool>("tool3", 0, ui.eyeShadowZone.gameObject);
        ui.eyelashTool = AddTool<RubTool>("tool4", -1.5f, ui.eyeLashZone.gameObject);
        ui.facebrushTool = AddTool<RubTool>("tool5", -3, Zone(level, "faceZone", "face"));
        ui.brushView = brush = BuildBrushView(level);
        level.SetActive(true);
    }

    static FaceBrushView BuildBrushView(GameObject level)
    {
        // The brush view has a scrolling pop-tools container whose items are cloned from an Image
        // prototype with a ClickItem.
        var view = Child(level, "brushView");
        Child(view, "content/okBtn");
        var brush = view.AddComponent<FaceBrushView>();
        var pop = Child(view, "popTools");
        pop.AddComponent<RectTransform>();
        var container = brush.popToolsContainer = pop.AddComponent<PopToolsContainer>();
        container.viewport = Child(pop, "viewport").AddComponent<RectTransform>();
        var content = Child(pop, "content");
        container.content = content.AddComponent<RectTransform>();
        content.AddComponent<HorizontalLayoutGroup>();
        var proto = Child(content, "proto");
        container.itemProto = proto.AddComponent<Image>();
        proto.AddComponent<ClickItem>();
        // Each drawing comes from this prototype. It holds a big and a small heart painter and
        // sprite holders for a gem and a paillette.
        var draw = Child(view, "drawProto");
        var dc = draw.AddComponent<DrawContent>();
        dc.bigHeartPainter = At(draw, "big", 1, 1).AddComponent<RenderTexturePainter>();
        dc.smallHeartPainter = At(draw, "small", 1, -1).AddComponent<RenderTexturePainter>();
        dc.gem = Child(draw, "gem").AddComponent<SpriteRenderer>().transform;
        dc.paillette = Child(draw, "paillette").AddComponent<SpriteRenderer>().transform;
        brush.drawContentProto = draw.transform;
        brush.handTips = Child(view, "handTips").transform;
        brush.handTips.gameObject.SetActive(false);
        // Clicks on the four brush tools are routed to the view's OnClickTool.
        for (int i = 1; i <= 4; i++) Child(view, "tools/brushTool" + i).AddComponent<BaseTool>().OnToolClick += brush.OnClickTool;
        return brush;
    }

    static void BuildPrefabs()
    {
        AddBook();
        // Each tray gets a done button, a content holder and three CollisionClickTool items named
        // item0 to item2, for example lens0 to lens2.
        foreach (var (path, item) in new[] { ("secondTools/Glasses", "lens"), ("secondTools/EyeShadows", "shadow"), ("secondTools/EyeLashes", "lash") })
        {
            var tray = Prefab(path, "done");
            tray.AddComponent<ToolsImageLoader>().content = Child(tray, "content").transform;
            for (int i = 0; i < 3; i++) Child(tray, "content/" + item + i).AddComponent<CollisionClickTool>();
        }

        var lipView = Prefab("popView/lipglossView", "content/closeBtn");
        var lv = lipView.AddComponent<LipglossView>();
        lv.pencilTips = Child(lipView, "pencilTips").transform;
        var canvas = At(lipView, "lipCanvas", 0.5f, 0).AddComponent<RenderTexturePainter>();
        var zone = Child(lipView, "lipZone");
        var lips = At(zone, "lips", 0.5f, 0);
        // The lips are a 3 by 1 collider with two marker points at local x = -0.5 and 0.5.
        lips.AddComponent<BoxCollider2D>().size = new Vector2(3, 1);
        At(lips, "p0", -0.5f, 0);
        At(lips, "p1", 0.5f, 0);
        var pencils = new LipMakeUpTool[3];
        for (int i = 0; i < 3; i++)
        {
            // The pencils are stacked at x = -4 at heights 2, 0 and -2. All of them paint on the
            // same canvas and use the lip zone as their target.
            var go = At(lipView, "lipTool" + (i + 1), -4, 2 - 2 * i);
            // the third pencil has no tip: its drag tests at the pencil itself
            go.AddComponent<UGUIDrag>().triggerPos = i < 2 ? go.transform : null;
            pencils[i] = go.AddComponent<LipMakeUpTool>();
            pencils[i].painterCanvas = canvas;
            pencils[i].collidersContainer = zone.transform;
        }
        (lv.tool1, lv.tool2, lv.tool3) = (pencils[0], pencils[1], pencils[2]);

        AddMiniShop();
        // The shop and the end views must exist before the level plays.
        AddEndViews();
    }

    /// <summary>Builds the scene and plays until the book has closed and the tray has popped.</summary>
    void Open(bool levelsBought = false)
    {
        Build(levelsBought);
        bool popped = false;
        // The handler is subscribed before any frame runs, so the tray pop is not missed.
        ui.toolsPlate.OnPopTools += () => popped = true;
        RunUntil(() => popped);
    }

    /// <summary>Drags a main tool from the tray onto the first collider of its zone.</summary>
    void Rub(string tool, int steps = 60)
    {
        // The cast fails if the named tool is not a collision trigger tool.
        var go = (CollisionTriggerTool)Tool(tool);
        Host.Drag(go.gameObject, Scr(go), Scr(go.collidersContainer.GetChild(0)), steps);
        // One extra step after the drag lets the drop take effect.
        Host.Step();
    }

    /// <summary>Rubs a zone open, taps the first item of the tray, then done.</summary>
    void Tray(string tool, string item)
    {
        Rub(tool);
        // The tray is searched by name for the given item.
        Host.Click(Find(ui.secondTools, item));
        Host.Click(Find(ui.secondTools, "done"));
        // Waits for the tool to finish, then one more second for its effects.
        RunUntil(() => Tool(tool).toolFinished);
        Host.Run(1f);
    }

    /// <summary>Drags a lip pencil onto each marker point of the lips.</summary>
    static void Paint(LipglossView view, string pencil)
    {
        var go = Find(view, pencil);
        foreach (var point in new[] { "p0", "p1" })
        {
            // Each point gets its own drag followed by a half-second pause.
            Host.Drag(go, Scr(go.transform), Scr(Find(view, point).transform), 20);
            Host.Run(0.5f);
        }
    }

    void Lips()
    {
        Rub("tool2");
        // The 0.6 s wait lets the lip view appear. The three pencils are then used in order.
        Host.Run(0.6f);
        var view = Object.FindObjectOfType<LipglossView>();
        foreach (var pencil in new[] { "lipTool1", "lipTool2", "lipTool3" }) Paint(view, pencil);
        RunUntil(() => Tool("tool2").toolFinished);
        Host.Run(1f);
    }

    static Color[] Pixels(RenderTexturePainter painter)
    {
        var rt = painter.renderTexture;
        // ReadPixels copies from the active render target, so the painter's texture is made active
        // first. It stays active afterwards.
        RenderTexture.active = rt;
        var read = new Texture2D(rt.width, rt.height);
        read.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        return read.GetPixels();
    }

    /// <summary>
    /// Counts pixels with any alpha, meaning pixels that have been painted.
    /// </summary>
    static int Painted(RenderTexturePainter painter) => Pixels(painter).Count(c => c.a > 0);

    /// <summary>Plays all five tools, closes the photo and waits for the stars.</summary>
    StarView PlayAll()
    {
        // Levels are bought so tool 5 can be used. Then tools 1 to 5 are played in order.
        Open(levelsBought: true);
        Tray("tool1", "lens0");
        Lips();
        Tray("tool3", "shadow0");
        Tray("tool4", "lash0");
        Rub("tool5");
        Host.Run(2f);
        Host.Click(Find(brush, "okBtn"));
        RunUntil(() => Object.FindObjectOfType<LevelPhoto>() != null);
        Host.Run(1f);
        Host.Click(Find(Object.FindObjectOfType<LevelPhoto>(), "closeBtn"));
        RunUntil(() => Object.FindObjectOfType<StarView>() != null);
        Host.Run(4f);
        return Object.FindObjectOfType<StarView>();
    }

    [Fact]
    public void AfterTheBookTheTrayPopsWithTool5LockedToTheLevelShop()
    {
        Open();
        Assert.True(EventSystem.current.enabled);
        // After the pop the plate sits at x = 0, tool 5 is locked to the Levels shop, and the lips
        // show the bare "girl_lip_1".
        Assert.Equal(0f, plate.transform.localPosition.x);
        Assert.Null(Object.FindObjectOfType<LevelBook>());
        var icon = Tool("tool5").GetComponent<LockIcon>();
        Assert.Equal("level3_tool5", icon.id);
        Assert.Equal(MiniShopController.ShopType.Levels, icon.shopType);
        Assert.Equal("girl_lip_1", Slot("girl_lip"));
    }

    [Fact]
    public void GlassOnAnEyeOpensTheLensTrayEachEyeTakesTheLensAndDoneFinishesTool1()
    {
        Open();
        Rub("tool1");
        // Item i maps to attachment index i + 1, so lens2 puts "lensiz_3" on both eye slots.
        Host.Click(Find(ui.secondTools, "lens2"));
        Assert.Equal("lensiz_3", Slot("lensiz_2"));
        Assert.Equal("lensiz_3", Slot("lensiz_1"));
        Host.Click(Find(ui.secondTools, "done"));
        RunUntil(() => Tool("tool1").toolFinished);
        // After done, every eye collider is enabled again and the tool star appears.
        Assert.All(eyes.GetComponentsInChildren<BoxCollider2D>(), c => Assert.True(c.enabled));
        Assert.NotNull(GameObject.Find("/Canvas/1toolstar(Clone)"));
    }

    [Fact]
    public void RubbedLipsOpenTheLipViewWhosePencilsPaintTheLipsAndFinishTool2()
    {
        Open();
        Rub("tool2");
        Host.Run(0.6f);
        var view = Object.FindObjectOfType<LipglossView>();
        Paint(view, "lipTool1");
        // The first pencil leaves painted pixels, and the "Makeup/lip_use" clip is not playing at
        // that point.
        Assert.True(Painted(view.tool1.painterCanvas) > 0);
        Assert.DoesNotContain(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip == Resources.Load<AudioClip>("Makeup/lip_use"));
        Paint(view, "lipTool2");
        Paint(view, "lipTool3");
        // The destroyed view compares equal to null in Unity. This happens after the third pencil,
        // when the lips show "girl_lip_2" and one tool counts as finished.
        RunUntil(() => view == null);
        Assert.Equal("girl_lip_2", Slot("girl_lip"));
        Assert.True(Tool("tool2").toolFinished);
        Assert.Equal(1, ui.toolsFinishedCount);
    }

    [Theory]
    [InlineData("tool3", "shadow1", "eyeshadow")]
    [InlineData("tool4", "lash1", "eyelash")]
    public void ShadowAndLashTraysSetEachSideAndDoneFinishesTheTool(string tool, string item, string slot)
    {
        Open();
        // The tools pack is unlocked so the index-1 item can be used. The lens test shows such an
        // item is locked otherwise.
        UnlockManager.instance.isToolsUnlocked = true;
        Tray(tool, item);
        // Item 1 gives the "_2" attachment on both sides, for example shadow1 gives eyeshadow_2.
        Assert.Equal(slot + "_2", Slot(slot + "_2"));
        Assert.Equal(slot + "_2", Slot(slot + "_1"));
    }

    [Fact]
    public void FaceBrushPaintsTheHeartPutsOnGemsAndPaillettesAndOkFinishesTool5()
    {
        Open(levelsBought: true);
        Rub("tool5");
        Host.Run(2f);
        // Picking the first eye-line brush and dragging 40 pixels in 8 steps paints the big heart.
        // Its strongest pixel is opaque pure red.
        Host.Click(Find(brush, "brush_eyeLine1_0"));
        var drawing = brush.drawContent;
        var big = drawing.bigHeartPainter;
        Host.Drag(big.gameObject, Scr(big), Scr(big) + new Vector2(40, 0), 8);
        var strongest = Pixels(big).OrderBy(c => c.a).Last();
        Assert.True(strongest.a > 0.99f);
        Assert.Equal((1f, 0f, 0f), (strongest.r, strongest.g, strongest.b));
        // Tool 4 opens the gems and tool 3 the paillettes. brush_gem_2 sets texture gem_3 and
        // brush_paillette_0 sets paillette_1, so item i is one index lower than its texture.
        Host.Click(Find(brush, "brushTool4"));
        Host.Run(1.6f);
        Host.Click(Find(brush, "brush_gem_2"));
        Host.Click(Find(brush, "brushTool3"));
        Host.Run(1.6f);
        Host.Click(Find(brush, "brush_paillette_0"));
        Assert.Equal("gem_3", drawing.gem.GetComponent<SpriteRenderer>().sprite.texture.name);
        Assert.Equal("paillette_1", drawing.paillette.GetComponent<SpriteRenderer>().sprite.texture.name);
        Host.Click(Find(brush, "okBtn"));
        RunUntil(() => Tool("tool5").toolFinished);
        // After OK, the drawing is moved under the level's draw parent and its painter renders on
        // the "UI" sorting layer.
        Assert.Equal(drawParent.transform, drawing.transform.parent);
        Assert.Equal("UI", big.GetComponent<MeshRenderer>().sortingLayerName);
    }

    [Fact]
    public void TheLockedLensDoesNothingUntilTheToolPackIsBoughtFromItsLock()
    {
        Open();
        Rub("tool1");
        var lens = Find(ui.secondTools, "lens1");
        // A locked lens leaves "lensiz_0" and opens the shop. After the tools purchase, the same
        // lens sets "lensiz_2".
        Host.Click(lens);
        Assert.Equal("lensiz_0", Slot("lensiz_2"));
        RunUntil(() => Object.FindObjectOfType<MiniShopController>() != null);
        Host.Run(1f);
        PluginManager.Instance.TestPurchasePaid = true;
        Host.Click(Find(Object.FindObjectOfType<MiniShopController>(), "btn_tools"));
        RunUntil(() => UnlockManager.instance.isToolsUnlocked);
        Host.Click(lens);
        Assert.Equal("lensiz_2", Slot("lensiz_2"));
    }

    [Fact]
    public void FinishingAllFiveToolsCompletesTheLevelWithThreeStars()
    {
        var stars = PlayAll();
        Assert.Equal(3, GameData.Instance.ToCompleteId);
        Assert.NotNull(GameObject.Find("/Canvas/particles_finishlevel"));
        // All three of the first level stars are active.
        Assert.Equal(3, Enumerable.Range(0, 3).Count(i => stars.levelStars.GetChild(i).gameObject.activeSelf));
    }

    [Fact]
    public void ReplayBaresTheFaceRemovesTheDrawingAndTheToolsWorkAgain()
    {
        var stars = PlayAll();
        // Replay restores the bare lips and lens, removes the drawings and the finish particles,
        // and rubbing the lips opens the lip view again.
        Host.Click(Find(stars, "replayBtn"));
        Host.Run(1f);
        Assert.Equal("girl_lip_1", Slot("girl_lip"));
        Assert.Equal("lensiz_0", Slot("lensiz_2"));
        Assert.Equal(0, drawParent.transform.childCount);
        Assert.Null(GameObject.Find("/Canvas/particles_finishlevel"));
        Rub("tool2");
        Assert.NotNull(Object.FindObjectOfType<LipglossView>());
    }

    [Fact]
    public void LipPencilsGoInOrderAndClosingWithoutSuccessLeavesTheLipsBareButRubbable()
    {
        Open();
        Rub("tool2");
        Host.Run(0.6f);
        var view = Object.FindObjectOfType<LipglossView>();
        // The second pencil used before the first paints nothing and does not finish. Closing the
        // view then leaves the lips bare, tool 2 unfinished and the lips rubbable.
        Paint(view, "lipTool2");
        Assert.False(view.tool2.toolFinished);
        Assert.Equal(0, Painted(view.tool2.painterCanvas));
        Host.Click(Find(view, "closeBtn"));
        RunUntil(() => view == null);
        Assert.Equal("girl_lip_1", Slot("girl_lip"));
        Assert.False(Tool("tool2").toolFinished);
        Rub("tool2");
        Assert.NotNull(Object.FindObjectOfType<LipglossView>());
    }

    [Fact]
    public void TraysOpenOnlyAfterEnoughRubsAndTheLockedTool5OpensNothing()
    {
        Open();
        // One 12-step drag leaves the tray closed, and a second one opens it as the tray's only
        // child.
        Rub("tool3", 12);
        Host.Run(0.5f);
        Assert.Equal(0, ui.secondTools.transform.childCount);
        Rub("tool3", 12);
        Assert.Equal(1, ui.secondTools.transform.childCount);
        // Without the levels pack, rubbing with tool 5 does not show the brush view.
        Rub("tool5");
        Host.Run(1f);
        Assert.False(brush.isShow);
    }

    [Fact]
    public void LockedBrushItemsDoNothing()
    {
        Open(levelsBought: true);
        Rub("tool5");
        Host.Run(2f);
        // A locked eye-line brush does not show the hand tips, and a locked gem leaves the gem
        // sprite empty.
        Host.Click(Find(brush, "brush_eyeLine1_1"));
        Assert.False(brush.handTips.gameObject.activeSelf);
        Host.Click(Find(brush, "brushTool4"));
        Host.Run(1.6f);
        Host.Click(Find(brush, "brush_gem_1"));
        Assert.Null(brush.drawContent.gem.GetComponent<SpriteRenderer>().sprite);
    }
}
