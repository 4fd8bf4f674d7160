/*
 * Builds the Level2 spa scene in code and plays it through simulated input. The scene has a SpaUI
 * with a tray of five tools, two pustules, two brows, an eyebrow close-up prefab, a pasters tray
 * prefab and a body-cream view. Build fills the fields below, so every test calls it first. The
 * tests then drive the scene with Host drags, clicks and timed runs, and assert on pustule states,
 * Spine animations, tool-finished flags, shop locks and star counts. Tests that need end views, a
 * confirm popup or the public button list create them before Build.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Level2 (spa, SpaUI).</summary>
public class Level2Tests : GameTest
{
    /// <summary>
    /// Set by Build and read by the helpers and tests.
    /// </summary>
    SpaUI spa;
    /// <summary>
    /// Only indices 1 to 5 are filled, so an index matches the "toolN" object name and index 0
    /// stays null.
    /// </summary>
    GameObject[] tools = new GameObject[6];
    Pustule[] pimples = new Pustule[2];
    GameObject browL, browR;
    BodyCreamView view;

    /// <summary>
    /// Creates a named child placed at local (x, y, 0).
    /// </summary>
    static GameObject Obj(GameObject parent, string name, float x = 0, float y = 0)
    {
        var go = Child(parent, name);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Adds the collider first, so it is already on the object when T is added.
    /// </summary>
    static T Box<T>(GameObject go, float w, float h) where T : Component
    {
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The sprite is loaded from Resources under the object's own name, so Img(body, "black") loads
    /// the sprite "black".
    /// </summary>
    static Image Img(GameObject parent, string name, float x = 0, float y = 0)
    {
        var image = Obj(parent, name, x, y).AddComponent<Image>();
        image.sprite = Resources.Load<Sprite>(name);
        return image;
    }

    /// <summary>
    /// The main camera projects the world point, and the Vector2 conversion drops the depth.
    /// </summary>
    static Vector2 S(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    /// <summary>
    /// Drags from the object's current screen position to the screen position of the target point.
    /// </summary>
    static void DragTo(GameObject go, Vector3 world, int steps = 10)
    {
        Host.Drag(go, S(go.transform.position), S(world), steps);
    }

    /// <summary>
    /// Each tool is named "tool" + i, and its default icon is a child Image whose sprite is "icon"
    /// + i.
    /// </summary>
    static T Tool<T>(GameObject plate, int i, float x, float y) where T : BaseTool
    {
        var go = Obj(plate, "tool" + i, x, y);
        var tool = go.AddComponent<T>();
        tool.tool_default_Image = Img(go, "icon" + i);
        return tool;
    }

    /// <summary>
    /// The touch block layer is a sibling of the plate, named after the plate with "Block"
    /// appended.
    /// </summary>
    static T Plate<T>(GameObject root, string name) where T : ToolsPlate
    {
        var plate = Obj(root, name).AddComponent<T>();
        plate.touchBlockLayer = Obj(root, name + "Block").transform;
        return plate;
    }

    /// <summary>The Level2 scene, its prefabs, and the run until the book has closed and the tray is in.</summary>
    void Build()
    {
        // The tests expect ids prefixed "level2_" and a completed id of 2, which matches this
        // level number.
        GameData.Instance.CurrentLevelId = 2;
        AddBook();
        Prefab("fingerTips").AddComponent<FingerTips>();
        Pasters();
        Eyebrows();
        AddMiniShop();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Scene("/GameLayer");
        Scene("/Canvas/Indicators").AddComponent<Indicators>();

        var root = new GameObject("Level2");
        // The root stays inactive while components are added and wired, so their Awake and
        // OnEnable run only when it is activated, after every reference is set.
        root.SetActive(false);
        spa = root.AddComponent<SpaUI>();
        spa.lockSprite = Resources.Load<Sprite>("choose_lock");
        // This lookup happens at build time, so a PublicBtnListController must already exist
        // before Build for the field to be non-null.
        spa.publicBtnListController = Object.FindObjectOfType<PublicBtnListController>();
        spa.toolsPlate = Plate<ToolsPlate>(root, "toolsPlate");
        spa.secondTools = Plate<SecondTools>(root, "secondTools");
        spa.characterEffect = Obj(root, "character").AddComponent<UIEffect>();
        var npc = Obj(root, "npc");
        npc.AddComponent<SkeletonAnimation>();
        spa.spaNpc = npc.AddComponent<SpaNpc>();
        var pus = Obj(root, "pustules");
        spa.pustules = pus.transform;
        for (int i = 0; i < 2; i++)
        {
            // i * 2 - 1 places pimple 0 at x = -1 and pimple 1 at x = 1, both at y = 2.
            var p = Obj(pus, "pustule" + i, i * 2 - 1, 2);
            p.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("pimple");
            pimples[i] = Box<Pustule>(p, 0.5f, 0.5f);
            pimples[i].brokenSprite = Resources.Load<Sprite>("broken");
        }
        // This is an extra collider in the pustule container that carries no Pustule component.
        Obj(pus, "cheek", 4, 2).AddComponent<BoxCollider2D>();
        var brows = Obj(root, "brows");
        browL = Obj(brows, "girl_eyebrow_left", -2.5f, 0.5f);
        browR = Obj(brows, "girl_eyebrow_right", -1.5f, 0.5f);
        // The chained assignment gives both brow colliders the same 0.5 by 0.5 size.
        browL.AddComponent<BoxCollider2D>().size = browR.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        view = CreamView(Scene("/Canvas"));

        var plate = spa.toolsPlate.gameObject;
        Tool<BaseTool>(plate, 1, -4, -3);
        var needle = Tool<NeedleTool>(plate, 2, -2, -3);
        needle.spaUI = spa;
        // The needle looks for its drop targets among the children of the pustule container.
        needle.collidersContainer = pus.transform;
        var brow = Tool<EyebrowTool>(plate, 3, -4, 0.5f);
        brow.collidersContainer = brows.transform;
        // The eyebrow tool uses the brow container for its targets and a rub count of 5.
        brow.rubCount = 5;
        Tool<BodyCreamTool>(plate, 4, 2, -3).bodyCreamView = view;
        Tool<BaseTool>(plate, 5, 4, -3);
        // The tools are looked up by name after creation, so tools[i] holds the GameObject of
        // "tool" + i.
        for (int i = 1; i <= 5; i++) tools[i] = plate.transform.Find("tool" + i).gameObject;
        root.SetActive(true);
        // Ten and a half seconds of play let the book close and the tray slide in, as the first
        // test checks.
        Host.Run(10.5f);
    }

    static void Pasters()
    {
        // The tray's ToolsImageLoader content holds two PasterTools at x = 0 and 2. They are
        // renamed paster0 and paster1 after Tool names them tool0 and tool1, and the loader's
        // image prefix is "paster".
        var p = Prefab("secondTools/Pasters", "done", "content");
        var loader = p.AddComponent<ToolsImageLoader>();
        loader.content = p.transform.Find("content");
        loader.imagePrefix = "paster";
        for (int i = 0; i < 2; i++) Tool<PasterTool>(loader.content.gameObject, i, i * 2, -3).gameObject.name = "paster" + i;
    }

    static void Eyebrows()
    {
        // Builds the eyebrow close-up, which has a left and a right eye transform and a "down"
        // object that starts hidden.
        var p = Prefab("popView/eyebrowView");
        var ev = p.AddComponent<EyebrowView>();
        ev.leftEye = Obj(p, "leftEye").transform;
        ev.rightEye = Obj(p, "rightEye").transform;
        ev.eyebrowDown = Obj(p, "down").transform;
        ev.eyebrowDown.gameObject.SetActive(false);
        // Each eye carries a 2 by 2 hair collider at local x = 2.
        Obj(ev.leftEye.gameObject, "hairL", 2, 0).AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        Obj(ev.rightEye.gameObject, "hairR", 2, 0).AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
    }

    static BodyCreamView CreamView(GameObject canvas)
    {
        // The view stays inactive until every field is wired, then it is activated just before
        // return.
        var go = Obj(canvas, "creamView");
        go.SetActive(false);
        Obj(go, "content/closeBtn");
        var v = go.AddComponent<BodyCreamView>();
        var body = Obj(go, "body");
        v.creamBody = Box<CreamBody>(body, 2, 2);
        v.creamBody.blackBody = Img(body, "black");
        var bottle = Obj(go, "bottle", -2, 0);
        v.creamBottle = Box<CreamBottle>(bottle, 1, 1);
        // Bottle, cream and umbrella each keep a back reference to the view.
        v.creamBottle.bodyCreamView = v;
        v.creamBottle.bottleImage = Img(bottle, "bottleImg");
        v.creamBottle.bottleSprite1 = Resources.Load<Sprite>("bottle1");
        v.creamBottle.bottleSprite2 = Resources.Load<Sprite>("bottle2");
        var cream = Obj(go, "cream");
        v.cream = cream.AddComponent<Cream>();
        v.cream.bodyCreamView = v;
        v.cream.defaultImage = Img(cream, "cream1");
        v.cream.fadeImage = Img(cream, "fade");
        v.cream.sprite1 = Resources.Load<Sprite>("cream1");
        v.cream.sprite2 = Resources.Load<Sprite>("cream2");
        v.cream.sprite3 = Resources.Load<Sprite>("cream3");
        var swab = Img(go, "swab", 2, 2);
        v.cream.swab = swab.gameObject.AddComponent<UGUISwab>();
        var bar = Obj(go, "bar");
        v.energyBar = bar.AddComponent<EnergyBar>();
        v.energyBar.arrow = Obj(bar, "arrow").transform;
        v.energyBar.startPos = Obj(bar, "start").transform;
        // The arrow markers sit at x = 0 (start), 100 and 150 (the green band) and 200 (end).
        v.energyBar.greenPos1 = Obj(bar, "green1", 100).transform;
        v.energyBar.greenPos2 = Obj(bar, "green2", 150).transform;
        v.energyBar.endPos = Obj(bar, "end", 200).transform;
        var umbrella = Obj(go, "umbrellaTool", 3, -2);
        v.umbrellaTool = umbrella.AddComponent<UmbrellaTool>();
        v.umbrellaTool.bodyCreamView = v;
        // The umbrella's drop target is the collider on the cream body.
        v.umbrellaTool.collidersContainer = body.transform;
        v.umbrellaTool.tool_default_Image = Img(umbrella, "umbrellaIcon");
        v.umbrella = Img(go, "umbrella");
        v.sunParticle = Obj(go, "sun").AddComponent<ParticleSystem>();
        v.handTips = Obj(go, "hand").transform;
        go.SetActive(true);
        return v;
    }

    /// <summary>
    /// Looks up a tool's finished state by its object name, "tool" + i.
    /// </summary>
    bool Finished(int i) { return spa.isToolFinished("tool" + i); }

    /// <summary>
    /// Asserts the same state on both pustules.
    /// </summary>
    void Pimples(Pustule.PustuleType type)
    {
        foreach (var p in pimples) Assert.Equal(type, p.pustuleType);
    }

    [Fact]
    public void StartOpensBookLocksTool5ThenPopsTray()
    {
        Build();
        // After the start-up run, tool 5 carries a locked LockIcon that points to the Levels shop.
        // The book is gone, input is enabled and the plate sits at x = 0.
        var icon = tools[5].GetComponent<LockIcon>();
        Assert.True(icon.isLocked);
        Assert.Equal("level2_tool5", icon.id);
        Assert.Equal(MiniShopController.ShopType.Levels, icon.shopType);
        Assert.Null(Object.FindObjectOfType<LevelBook>());
        Assert.True(EventSystem.current.enabled);
        Assert.Equal(0f, spa.toolsPlate.transform.localPosition.x, 3);
    }

    PasterTool[] PopAll()
    {
        // Each pimple gets a needle drag followed by a 0.5 s wait. The result is the pasters under
        // the second-tools tray, which is empty if the tray never opened.
        foreach (var p in pimples) { DragTo(tools[2], p.transform.position); Host.Run(0.5f); }
        return spa.secondTools.GetComponentsInChildren<PasterTool>();
    }

    [Fact]
    public void NeedlePopsEveryPimpleThenShowsPasters()
    {
        Build();
        // The first poke switches the NPC to "spa_pain" and shows the broken sprite at once. After
        // one second the NPC is back on "spa", and the paster tray opens only once both pimples
        // are popped.
        DragTo(tools[2], pimples[0].transform.position);
        var npc = spa.spaNpc.GetComponent<SkeletonAnimation>().state;
        Assert.Equal("spa_pain", npc.GetCurrent(0).Animation.Name);
        Assert.Equal(pimples[0].brokenSprite, pimples[0].GetComponent<SpriteRenderer>().sprite);
        Host.Run(1f);
        Assert.Equal("spa", npc.GetCurrent(0).Animation.Name);
        Assert.Empty(spa.secondTools.GetComponentsInChildren<PasterTool>());
        Assert.Equal(2, PopAll().Length);
        Pimples(Pustule.PustuleType.Broken);
    }

    [Fact]
    public void PlastersCoverPoppedPimplesAndDoneFinishesNeedle()
    {
        Build();
        var pasters = PopAll();
        Host.Run(1.5f);
        // Clicking a single paster marks both pimples Pastered.
        Host.Click(pasters[0].gameObject);
        Pimples(Pustule.PustuleType.Pastered);
        Assert.Equal(Resources.Load<Sprite>("paster1"), pimples[1].GetComponent<SpriteRenderer>().sprite);
        Host.Run(0.6f);
        // The done button is found as a sibling of the content, two levels above a paster.
        Host.Click(pasters[0].transform.parent.parent.Find("done").gameObject);
        Host.Run(0.5f);
        Pimples(Pustule.PustuleType.DisAppear);
        // The pimples disappear after 0.5 s, but tool 2 counts as finished only after a further
        // second, when the star effect appears.
        Assert.False(Finished(2));
        Host.Run(1f);
        Assert.True(Finished(2));
        Assert.NotNull(GameObject.Find("/Canvas/1toolstar(Clone)"));
    }

    [Fact]
    public void PoppedPimpleCountsOnceLaterDragKeepsPastersLockedPasterRefuses()
    {
        Build();
        DragTo(tools[2], pimples[0].transform.position);
        Host.Run(0.5f);
        // Poking an already broken pimple a second time does not count toward opening the tray.
        DragTo(tools[2], pimples[0].transform.position);
        Host.Run(0.5f);
        Assert.Empty(spa.secondTools.GetComponentsInChildren<PasterTool>());
        var pasters = PopAll();
        DragTo(tools[2], pimples[0].transform.position);
        Host.Run(0.5f);
        // Another needle drag after the tray is open leaves the same paster instances in place.
        Assert.Equal(pasters, spa.secondTools.GetComponentsInChildren<PasterTool>());
        Host.Run(1.5f);
        // Paster 1 is locked to the Tools shop and paster 0 has no lock. Clicking the locked one
        // leaves the pimples Broken and opens the shop with its tools button shown.
        var icon = pasters[1].GetComponent<LockIcon>();
        Assert.Equal("level2_second_paster1", icon.id);
        Assert.Equal(MiniShopController.ShopType.Tools, icon.shopType);
        Assert.Null(pasters[0].GetComponent<LockIcon>());
        Host.Click(pasters[1].gameObject);
        Pimples(Pustule.PustuleType.Broken);
        Assert.True(Object.FindObjectOfType<MiniShopController>().transform.Find("Content/btn_tools").gameObject.activeSelf);
    }

    /// <summary>
    /// Drags the eyebrow tool to a world point in the given number of steps, then waits half a
    /// second.
    /// </summary>
    void Pluck(Vector3 to, int steps)
    {
        Host.Drag(tools[3], S(tools[3].transform.position), S(to), steps);
        Host.Run(0.5f);
    }

    [Fact]
    public void EyebrowCloseUpPlucksBothBrowsHairByHair()
    {
        Build();
        // A long 140-step drag to (3, 0.5) removes only the left brow and parents the close-up
        // under GameLayer. A second such drag removes the right brow, and tool 3 is finished only
        // then.
        Pluck(new Vector3(3, 0.5f), 140);
        Assert.Equal("GameLayer", Object.FindObjectOfType<EyebrowView>().transform.parent.name);
        Assert.False(browL.activeSelf);
        Assert.True(browR.activeSelf);
        Assert.False(Finished(3));
        Pluck(new Vector3(3, 0.5f), 140);
        Assert.False(browR.activeSelf);
        Assert.True(Finished(3));
    }

    [Fact]
    public void EndingTheDragOnABrowHidesTheCloseUp()
    {
        Build();
        // A drag that ends on the brow itself hides the close-up and leaves the brow and the tool
        // untouched.
        Pluck(browL.transform.position, 20);
        Assert.False(Object.FindObjectOfType<EyebrowView>().isShow);
        Assert.True(browL.activeSelf);
        Assert.False(Finished(3));
    }

    /// <summary>Opens the cream view by tapping the tool, squeezes the bottle and swabs until the sun bar runs.</summary>
    void CreamReady()
    {
        Host.Click(tools[4]);
        Host.Run(0.5f);
        // The bottle is held down for 3.2 s. The swab is then dragged 100 pixels right in 160
        // steps, and the wait (with limit 5) lasts until the bar reaches Blue.
        Host.MouseDown(view.creamBottle.gameObject);
        Host.Run(3.2f);
        var swab = view.cream.swab.gameObject;
        Host.Drag(swab, S(swab.transform.position), S(swab.transform.position) + new Vector2(100, 0), 160);
        RunUntil(() => view.energyBar.energyStep == EnergyBar.EnergyStep.Blue, 5);
    }

    void OpenUmbrella(EnergyBar.EnergyStep step)
    {
        // Waits for the given bar step, then drops the umbrella onto the cream body and waits one
        // second.
        RunUntil(() => view.energyBar.energyStep == step, 5);
        DragTo(view.umbrellaTool.gameObject, view.creamBody.transform.position, 5);
        Host.Run(1f);
    }

    [Fact]
    public void BodyCreamThenUmbrellaInTheGreenFinishesTheTool()
    {
        Build();
        CreamReady();
        // Once the bar runs, the sun particles are shown and the fade image holds "cream3". An
        // umbrella drop in Green shows the umbrella, sets success, closes the view and finishes
        // tool 4.
        Assert.True(view.sunParticle.gameObject.activeSelf);
        Assert.Equal(Resources.Load<Sprite>("cream3"), view.cream.fadeImage.sprite);
        OpenUmbrella(EnergyBar.EnergyStep.Green);
        Assert.True(view.umbrella.gameObject.activeSelf);
        Assert.True(view.success);
        Assert.False(view.isShow);
        Assert.True(Finished(4));
    }

    [Fact]
    public void UmbrellaTooEarlyFailsAndTheRetryCanSucceed()
    {
        Build();
        CreamReady();
        // A drop while the bar is still Blue closes the view without finishing the tool. The next
        // attempt starts with the umbrella hidden and can still succeed in Green.
        OpenUmbrella(EnergyBar.EnergyStep.Blue);
        Assert.False(view.isShow);
        Assert.False(Finished(4));
        CreamReady();
        Assert.False(view.umbrella.gameObject.activeSelf);
        OpenUmbrella(EnergyBar.EnergyStep.Green);
        Assert.True(Finished(4));
    }

    [Fact]
    public void LeavingTheGreenSmokesRunningOutFailsAndCloseGivesUp()
    {
        Build();
        CreamReady();
        // Passing into Red spawns a black smoke effect under the view. The view then closes itself
        // with the bar at End, and the close button also closes it without finishing tool 4.
        RunUntil(() => view.energyBar.energyStep == EnergyBar.EnergyStep.Red, 5);
        Assert.NotNull(view.transform.Find("11blacksmoke(Clone)"));
        RunUntil(() => !view.isShow, 5);
        Assert.Equal(EnergyBar.EnergyStep.End, view.energyBar.energyStep);
        CreamReady();
        Host.Click(view.transform.Find("content/closeBtn").gameObject);
        Host.Run(0.5f);
        Assert.False(view.isShow);
        Assert.False(Finished(4));
    }

    BaseTool Tool(int i) { return tools[i].GetComponent<BaseTool>(); }

    [Fact]
    public void OtherToolsCountOnceAndOnlyNeedleAndCreamShowTheStar()
    {
        Build();
        // Finishing tool 1 twice counts once, so tools 1 and 3 give a count of 2 and no star. Tool
        // 4 spawns the star at the character effect's position.
        Tool(1).finishTool();
        Tool(1).finishTool();
        Tool(3).finishTool();
        Assert.Equal(2, spa.toolsFinishedCount);
        Assert.Null(GameObject.Find("/Canvas/1toolstar(Clone)"));
        Tool(4).finishTool();
        Assert.Equal(spa.characterEffect.transform.position, GameObject.Find("/Canvas/1toolstar(Clone)").transform.position);
    }

    [Fact]
    public void LockedTool5OpensLevelsShopAndTheLevelsPackUnlocksIt()
    {
        Build();
        int clicks = 0;
        Tool(5).OnToolClick += t => clicks++;
        // Clicking the locked tool 5 opens the shop with the tools button hidden and does not
        // raise OnToolClick. After the levels purchase the tool is unlocked, a particle effect
        // appears under GameLayer, and the next click raises the event once.
        Host.Click(tools[5]);
        var shop = Object.FindObjectOfType<MiniShopController>().transform;
        Assert.False(shop.Find("Content/btn_tools").gameObject.activeSelf);
        PluginManager.Instance.TestPurchasePaid = true;
        Host.Run(1f);
        Host.Click(shop.Find("Content/btn_levels").gameObject);
        Host.Run(1f);
        Assert.False(tools[5].GetComponent<LockIcon>().isLocked);
        Assert.NotNull(GameObject.Find("/GameLayer/particles_dress1(Clone)"));
        Host.Click(tools[5]);
        Assert.Equal(1, clicks);
    }

    StarView Stars()
    {
        // AddEndViews returns the end views; only the star view is used.
        return AddEndViews().star;
    }

    static int Shown(StarView view)
    {
        int n = 0;
        // Counts the level stars that are active.
        for (int i = 0; i < view.levelStars.childCount; i++) if (view.levelStars.GetChild(i).gameObject.activeSelf) n++;
        return n;
    }

    [Fact]
    public void AllFiveToolsCompleteTheLevelWithThreeStars()
    {
        // The end views are created before Build, so they exist when the level completes.
        Stars();
        Build();
        // With all five tools finished, the level records id 2 as completed after 2.6 s. Closing
        // the photo then leads to three stars.
        for (int i = 1; i <= 5; i++) Tool(i).finishTool();
        Host.Run(2.6f);
        Assert.Equal(2, GameData.Instance.ToCompleteId);
        Assert.NotNull(GameObject.Find("/Canvas/particles_finishlevel"));
        Host.Run(1f);
        Host.Click(Object.FindObjectOfType<LevelPhoto>().transform.Find("content/closeBtn").gameObject);
        Host.Run(4f);
        Assert.Equal(3, Shown(Object.FindObjectOfType<StarView>()));
    }

    [Fact]
    public void QuitAfterOneToolGivesOneStarAndReplayRestoresTheSpa()
    {
        Stars();
        AddConfirm();
        // The button list must exist before Build, because SpaUI picks up its controller with
        // FindObjectOfType during build.
        var list = Scene("/Canvas/public_btn_list");
        Obj(list, "btn_sound").AddComponent<Toggle>();
        Obj(list, "btn_shop");
        Obj(list, "btn_home");
        Obj(list, "btn_photo");
        list.AddComponent<PublicBtnListController>();
        Build();
        // Only tool 1 is finished here: the pimples are popped but not pastered, and the single
        // pluck removes only the left brow. That gives one star.
        var pasters = PopAll();
        Pluck(new Vector3(3, 0.5f), 140);
        Tool(1).finishTool();
        spa.spaNpc.removeTeeth();
        Host.Click(Child(list, "btn_home"));
        Host.Run(1f);
        Host.Click(GameObject.Find("/Canvas/ConfirmPopUp(Clone)/Content/btn_yes"));
        Host.Run(4f);
        var star = Object.FindObjectOfType<StarView>();
        Assert.Equal(1, Shown(star));
        // Replay clears tool 1, restores the pimples and their sprite, shows the left brow again,
        // destroys the close-up and makes the socket slot visible. Popping again yields new paster
        // instances.
        Host.Click(star.transform.Find("content/replayBtn").gameObject);
        Host.Run(0.5f);
        Assert.False(Finished(1));
        Pimples(Pustule.PustuleType.NeedClear);
        Assert.Equal(Resources.Load<Sprite>("pimple"), pimples[0].GetComponent<SpriteRenderer>().sprite);
        Assert.True(browL.activeSelf);
        Assert.Null(Object.FindObjectOfType<EyebrowView>());
        Assert.True(spa.spaNpc.GetComponent<SkeletonAnimation>().skeleton.FindSlot("girl_socket").Visible);
        Assert.NotEqual(pasters, PopAll());
    }
}
