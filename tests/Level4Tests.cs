/*
 * Tests for level 4, the shopping level, built in code and played with the Host drag, click and
 * clock helpers. Build wires a ShoppingUI to a shelf of eight goods, a bag with a drop zone, a
 * heart bar, a girl skeleton with a body collider and a plate of six clothing tools, and keeps
 * them in the fields below. Play and FillBag bring the level to a known stage. The tests then
 * check goods filling the bag and heart, the change to dressing, each outfit slot, the star count
 * and the reset on replay.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 4, shopping, played through the book, the shelf, the bag and the girl.</summary>
public class Level4Tests : GameTest
{
    /// <summary>
    /// Set by Build; every test reads the level's parts through it.
    /// </summary>
    ShoppingUI ui;
    /// <summary>
    /// Index order follows Build, so dress[5] is the tool that starts locked and picks[7] is the
    /// last shelf good.
    /// </summary>
    CollisionEnterTool[] picks = new CollisionEnterTool[8];
    BaseTool[] dress = new BaseTool[6];
    /// <summary>
    /// zone is the bag's 2 by 2 drop collider, body is the girl's 3 by 6 collider and mask is the
    /// heart bar mask whose local y serves as the fill level.
    /// </summary>
    Transform zone, body, mask;
    SkeletonAnimation girl;

    /// <summary>
    /// Host.Drag takes screen points, so world positions go through the main camera first.
    /// </summary>
    static Vector2 S(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>
    /// Drags in 10 steps from wherever the tool now is, then runs half a second so the drop has
    /// settled before the caller asserts.
    /// </summary>
    static void DragTo(BaseTool tool, Vector3 to)
    {
        Host.Drag(tool.gameObject, S(tool.transform.position), S(to), 10);
        Host.Run(0.5f);
    }

    /// <summary>
    /// True when any AudioSource on the AudioManager is playing the clip loaded from the given
    /// Resources path.
    /// </summary>
    static bool Playing(string path)
    {
        return Array.Exists(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip == Resources.Load<AudioClip>(path));
    }

    /// <summary>The level 4 scene: shelf of 8 goods, the bag, the girl, the heart bar and 6 dress tools.</summary>
    void Build()
    {
        GameData.Instance.CurrentLevelId = 4;
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Scene("/Canvas");
        Scene("/GameLayer");
        AddBook();
        Prefab("fingerTips").AddComponent<FingerTips>();
        AddEndViews();

        var root = new GameObject("Level4");
        // The root stays inactive while it is wired, so the components' Awake and OnEnable only
        // run at the SetActive(true) below, once every reference is in place.
        root.SetActive(false);
        ui = root.AddComponent<ShoppingUI>();
        var bag = ui.goodsBag = Child(root, "bag").AddComponent<GoodsBag>();
        bag.transform.position = new Vector3(3, 0, 0);
        bag.goodsContainer = Child(root, "bag/goods").transform;
        bag.goodsProto = Child(root, "bag/goods/proto").AddComponent<SpriteRenderer>().transform;
        bag.goodsBag = Child(root, "bag/bag").transform;
        zone = Child(root, "bag/bag/zone").transform;
        // The goods' CollisionEnterTool targets this collider; the bag sits at x 3, to the right
        // of the shelf.
        zone.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        bag.bagAnimation = Child(root, "bag/anim").AddComponent<SkeletonAnimation>();
        bag.bagAnimation.AnimationName = "drop";
        bag.bagAnimation.loop = true;

        ui.shopPickGoods = Child(root, "shelf").transform;
        for (int i = 0; i < 8; i++)
        {
            var t = picks[i] = Child(root, "shelf/goods" + i).AddComponent<CollisionEnterTool>();
            // Goods are spread one unit apart at y 3, from x -6 to x 1.
            t.transform.position = new Vector3(-6 + i, 3, 0);
            t.tool_default_Image = Child(t.gameObject, "image").AddComponent<Image>();
            t.tool_default_Image.sprite = Resources.Load<Sprite>("goods" + i);
            // Each good uses the bag zone as its drop target.
            t.collidersContainer = zone;
        }

        ui.shopCharacter = Child(root, "shop").AddComponent<ShopCharacter>();
        girl = ui.shopCharacter.character = Child(root, "shop/girl").AddComponent<SkeletonAnimation>();
        body = Child(girl.gameObject, "body").transform;
        // The collider sits 4 units above the girl's origin, which is where DressAll drops the
        // clothes.
        body.localPosition = new Vector3(0, 4, 0);
        body.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3, 6);

        ui.heartBar = Child(root, "heart").AddComponent<HeartBar>();
        ui.heartBar.heartSprite = Child(root, "heart/sprite").transform;
        mask = ui.heartBar.mask = Child(root, "heart/mask").transform;
        ui.heartBar.lowPos = Child(root, "heart/low").transform;
        ui.heartBar.highPos = Child(root, "heart/high").transform;
        // lowPos stays at 0 and highPos is set to 8, so the eight goods give a fill of 1 per good:
        // mask y is 1 after one good and 0 after a replay.
        ui.heartBar.highPos.localPosition = new Vector3(0, 8, 0);

        ui.toolsPlate = Child(root, "plate").AddComponent<ToolsPlate>();
        ui.toolsPlate.touchBlockLayer = Child(root, "plate/block").transform;
        for (int i = 0; i < 6; i++)
        {
            var t = Child(root, "plate/tool" + (i + 1)).AddComponent<CollisionReplaceTool>();
            t.transform.localPosition = new Vector3(-6, 3 - i, 0);
            // Clothing tools use the girl as their drop target, not the body collider itself.
            t.collidersContainer = girl.transform;
            dress[i] = t;
        }
        ui.lockSprite = Resources.Load<Sprite>("choose_lock");
        root.SetActive(true);
    }

    /// <summary>Builds the level and waits for the book to close.</summary>
    void Play()
    {
        Build();
        Host.Step();
        // The heart bar only becomes active once the book has closed, so this marks the start of
        // play.
        RunUntil(() => ui.heartBar.gameObject.activeSelf);
    }

    /// <summary>Drags all 8 goods into the bag and waits for the dress tools to slide in.</summary>
    void FillBag()
    {
        foreach (var t in picks) DragTo(t, zone.position);
        // Six seconds is the time the full-bag test allows for the bag to leave and the tool plate
        // to slide in.
        Host.Run(6f);
    }

    void DressAll()
    {
        // Sent first so that the locked sixth tool also dresses the girl.
        Messenger.DispatchEvent("event_unlock_levels");
        foreach (var t in dress) DragTo(t, body.position);
    }

    [Fact]
    public void StartShowsTheBookLocksTool6ThenHintsTheDragToTheBag()
    {
        Build();
        Host.Run(0.2f);
        // The heart bar stays hidden while the book is showing.
        Assert.False(ui.heartBar.gameObject.activeSelf);
        // Only the sixth tool gets a locked LockIcon; the fifth gets no LockIcon at all.
        Assert.True(dress[5].GetComponent<LockIcon>().isLocked);
        Assert.Null(dress[4].GetComponent<LockIcon>());
        Host.Run(1f);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<LevelBook>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<FingerTips>());

        RunUntil(() => ui.heartBar.gameObject.activeSelf);
        // The book closes on its own between 8 and 9 seconds of game time.
        Assert.InRange(Time.time, 8f, 9f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<LevelBook>());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<FingerTips>());
    }

    [Fact]
    public void GoodsDraggedIntoTheBagAreAddedFillTheHeartAndHideOnTheShelf()
    {
        Play();
        Vector3 home = picks[0].transform.position;
        DragTo(picks[0], zone.position);

        Assert.Equal(1, ui.goodsBag.goodsCount);
        var goods = ui.goodsBag.goodsContainer.Find("goods0");
        Assert.Equal(picks[0].tool_default_Image.sprite, goods.GetComponent<SpriteRenderer>().sprite);
        // The first good lands at a fixed slot in the bag's goods container, named after the shelf
        // object it came from.
        Assert.Equal(new Vector3(-2.625f, 0, 0), goods.localPosition);
        // The shelf tool snaps back home; only its image is hidden below.
        Assert.Equal(home, picks[0].transform.position);
        Assert.NotNull(GameObject.Find("/Canvas/1toolstar(Clone)"));
        Assert.False(picks[0].tool_default_Image.gameObject.activeSelf);
        Assert.Equal(1f, mask.localPosition.y, 3);
        // The finger hint goes away after the first successful drop.
        Assert.Null(UnityEngine.Object.FindObjectOfType<FingerTips>());
    }

    [Fact]
    public void AFullBagHidesTheHeartAndStartsTheDressing()
    {
        Play();
        foreach (var t in picks) DragTo(t, zone.position);
        // The heart hides as soon as the eighth good lands, before the six-second change.
        Assert.False(ui.heartBar.gameObject.activeSelf);
        Assert.True(Playing("Training/good_job"));

        Host.Run(6f);
        Assert.False(ui.goodsBag.goodsBag.gameObject.activeSelf);
        // The plate ends at x 0; after a replay it is back at -200.
        Assert.Equal(0f, ui.toolsPlate.transform.localPosition.x, 3);
        Assert.True(Vector3.Distance(new Vector3(-3.8f, -5.5f), girl.transform.position) < 1e-3f);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<FingerTips>());
    }

    [Fact]
    public void EachClothingToolDroppedOnTheGirlDressesHerAndFinishes()
    {
        Play();
        FillBag();
        // Dragged while still locked, the sixth tool leaves the shoes slot on g_shoes_4, the same
        // attachment a replay restores.
        DragTo(dress[5], body.position);
        Assert.Equal("g_shoes_4", girl.skeleton.FindSlot("g_shoes_1").Attachment.Name);
        DressAll();

        var skeleton = girl.skeleton;
        Assert.True(skeleton.FindSlot("g_hair_2").Visible);
        // Only one of the three hair slots is visible once dressed.
        Assert.False(skeleton.FindSlot("g_hair_1").Visible || skeleton.FindSlot("g_hair_3").Visible);
        Assert.Equal("g_jacket_2", skeleton.FindSlot("g_jacket_2").Attachment.Name);
        Assert.False(skeleton.FindSlot("g_pants").Visible);
        Assert.True(skeleton.FindSlot("g_skirt_1").Visible && skeleton.FindSlot("g_ball").Visible);
        Assert.True(skeleton.FindSlot("g_sock_1").Visible && skeleton.FindSlot("g_sock_2").Visible);
        // After the unlock, the sixth tool moves the shoes slot from g_shoes_4 to g_shoes_1.
        Assert.Equal("g_shoes_1", skeleton.FindSlot("g_shoes_1").Attachment.Name);
        Assert.Equal("g_shoes_2", skeleton.FindSlot("g_shoes_2").Attachment.Name);
        Assert.All(dress, t => Assert.True(t.toolFinished));
    }

    [Fact]
    public void DressingEveryToolCompletesTheLevelWithThreeStarsAndReplayStartsOver()
    {
        Play();
        FillBag();
        DressAll();
        RunUntil(() => UnityEngine.Object.FindObjectOfType<LevelPhoto>() != null);
        // The level counts as complete once the photo appears.
        Assert.Equal(4, GameData.Instance.ToCompleteId);
        Host.Run(1f);
        Host.Click(UnityEngine.Object.FindObjectOfType<LevelPhoto>().transform.Find("content/closeBtn").gameObject);
        Host.Run(4f);
        var view = UnityEngine.Object.FindObjectOfType<StarView>();
        // The third star is shown for a finished dressing.
        Assert.True(view.levelStars.GetChild(2).gameObject.activeSelf);

        Host.Click(view.transform.Find("content/replayBtn").gameObject);
        Host.Run(1f);
        Assert.True(girl.skeleton.FindSlot("g_hair_1").Visible);
        Assert.Equal("g_shoes_4", girl.skeleton.FindSlot("g_shoes_1").Attachment.Name);
        Assert.Equal(-200f, ui.toolsPlate.transform.localPosition.x);
        Assert.Equal(0, ui.goodsBag.goodsCount);
        // The single remaining child is the goods proto; every added good is gone.
        Assert.Equal(1, ui.goodsBag.goodsContainer.childCount);
        Assert.True(ui.heartBar.gameObject.activeSelf && picks[7].tool_default_Image.gameObject.activeSelf);
        Assert.Equal(0f, mask.localPosition.y);
        // After the reset the shelf accepts goods again and the count restarts from 0.
        DragTo(picks[7], zone.position);
        Assert.Equal(1, ui.goodsBag.goodsCount);
    }

    [Fact]
    public void APickedItemDraggedToTheBagAgainIsNotAddedTwice()
    {
        Play();
        DragTo(picks[0], zone.position);
        // A second drop of the same good changes neither the count nor the heart fill.
        DragTo(picks[0], zone.position);
        Assert.Equal(1, ui.goodsBag.goodsCount);
        Assert.Equal(1f, mask.localPosition.y, 3);
    }

    [Fact]
    public void QuittingWithAFullBagGivesTwoStars()
    {
        // Level 4's Build makes no button list, so this test creates the four buttons the
        // PublicBtnListController needs and keeps the list inactive.
        var list = new GameObject("public_btn_list");
        list.SetActive(false);
        Child(list, "btn_sound").AddComponent<Toggle>();
        Child(list, "btn_shop");
        Child(list, "btn_home");
        Child(list, "btn_photo");
        AddConfirm();
        Build();
        // The controller is attached after Build so that ui exists to hold it, and it starts only
        // when the list is activated.
        ui.publicBtnListController = list.AddComponent<PublicBtnListController>();
        list.SetActive(true);
        Host.Step();
        RunUntil(() => ui.heartBar.gameObject.activeSelf);
        FillBag();

        Host.Click(list.transform.Find("btn_home").gameObject);
        Host.Run(1f);
        Host.Click(UnityEngine.Object.FindObjectOfType<ConfirmPopUpController>().transform.Find("Content/btn_yes").gameObject);
        Host.Run(4f);
        var stars = UnityEngine.Object.FindObjectOfType<StarView>().levelStars;
        // Leaving with a full bag but no dressing shows the second star and not the third.
        Assert.True(stars.GetChild(1).gameObject.activeSelf);
        Assert.False(stars.GetChild(2).gameObject.activeSelf);
    }
}
