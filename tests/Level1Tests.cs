/*
 * Plays level 1 end to end: the dress room where the suit is dragged onto the character, the
 * sports menu, and the run, bicycle and jump exercises that return to it with a done mark. The
 * constructor registers the prefabs the level loads and binds each scene name to a builder (Dress,
 * Pedals, Jumper) that creates that scene's objects when it loads. Tests reach a state by chaining
 * player steps such as FinishWear, FinishRun, Returned and AllDone, with Reset on TrainingDressUI
 * run first. Small helpers find objects by path, read Spine animation names and check which audio
 * clips are playing.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TrainingDressUI;

// Level 1: the dress room and its run, bicycle and jump exercises.
public class Level1Tests : GameTest
{
    public Level1Tests()
    {
        // xUnit makes a new instance for each test, so this reset and the setup below run before
        // every test.
        TrainingDressUI.Reset();
        // Level 1 is set as current so the saves, stars and completion recorded during play refer
        // to it.
        GameData.Instance.CurrentLevelId = 1;
        AddLoader();
        Prefab("fingerTips").AddComponent<FingerTips>();
        Prefab("dressCharacter/NPCschool");
        Prefab("dressCharacter/NPCsports");
        // The after-exercise outfit starts on animation 1; the all-done test expects it to be
        // switched to 2.
        Prefab("dressCharacter/NPCsportsAfter").AddComponent<SkeletonAnimation>().AnimationName = "1";
        AddBook();
        AddConfirm();
        AddEndViews();
        AddMiniShop();
        // Each scene name is bound to a builder run when that scene loads, so returning to Level1
        // after an exercise builds a fresh dress room.
        Host.AddScene("Level1", () => Dress());
        Host.AddScene("Level1_Run", () => Pedals(false));
        Host.AddScene("Level1_Bicycle", () => Pedals(true));
        Host.AddScene("Level1_Jump", () => Jumper());
    }

    // ---------- G. dress room ----------

    [Fact]
    public void FirstEntryShowsBookInSchoolClothesThenDragHintFromSuitToCharacter()
    {
        // The first entry opens the intro book with the school outfit worn; once the book is gone
        // a finger hint appears.
        var ui = Open<TrainingDressUI>("Level1");
        Host.Run(2);
        Assert.NotNull(One<LevelBook>());
        Assert.Equal("NPCschool(Clone)", Worn(ui));
        RunUntil(() => Finger() != null);
        Assert.Null(One<LevelBook>());
        // The hint sits at the suit offset by (0.5, 0.5); the pedal hints use (0.5, -0.5).
        Assert.Equal(ui.clothsTool.transform.position + new Vector3(0.5f, 0.5f, 0), Finger().transform.position);
        Assert.False(Mark(ui.sportsMenu.runImage));
    }

    [Fact]
    public void DraggingSuitOntoCharacterDressesHerAndSlidesInSportsMenu()
    {
        var ui = Open<TrainingDressUI>("Level1");
        RunUntil(() => Finger() != null);
        var menuX = ui.sportsMenu.transform.localPosition.x;
        // Dropping the suit on the character's centre lands inside its body collider, which counts
        // as wearing it.
        DragSuit(ui, ui.dressCharacter.transform.position);
        Assert.Null(Finger());
        Assert.Equal("NPCsports(Clone)", Worn(ui));
        Assert.Equal(ui.clothsTool.mirrorSprite3, ui.clothsTool.mirrorRender.sprite);
        Assert.True(Playing("Training/amazing"));
        Host.Run(3);
        // Three seconds after the drag the sports menu has slid 200 local units right of where it
        // was, checked to two decimals.
        Assert.Equal(menuX + 200, ui.sportsMenu.transform.localPosition.x, 2);
    }

    [Theory]
    [InlineData(0, "Level1_Run", "Training/hannah09")]
    [InlineData(1, "Level1_Jump", "Training/hannah11")]
    public void ChoosingRunOrJumpLoadsItsScene(int sport, string scene, string voice)
    {
        var ui = Returned();
        // Dress creates the menu entries in the order run, jump, bicycle, so child 0 is run and
        // child 1 is jump, matching the data rows.
        Host.Click(ui.sportsMenu.transform.GetChild(sport).gameObject);
        Host.Run(0.5f);
        Assert.True(Playing(voice));
        RunUntil(() => Host.SceneName == scene);
    }

    [Fact]
    public void BicycleIsLockedUntilTheLevelsPackIsBoughtFromItsLock()
    {
        var ui = Returned();
        var bicycle = ui.sportsMenu.bicycleImage.gameObject;
        // The bicycle is locked, so tapping it opens the mini-shop instead of choosing it, and its
        // voice line must not play.
        Host.Click(bicycle);
        Host.Run(1);
        Assert.False(Playing("Training/hannah10"));
        // Purchases now report paid, so buying the levels pack from the open mini-shop plays dress
        // particles on the game layer and unlocks the bicycle.
        PluginManager.Instance.TestPurchasePaid = true;
        Host.Click(Find("/Canvas/MiniShopPopUp(Clone)/Content/btn_levels"));
        Host.Run(1);
        Assert.Contains(Kids(Find("/GameLayer")), t => t.name.StartsWith("particles_dress1"));
        Host.Click(bicycle);
        RunUntil(() => Host.SceneName == "Level1_Bicycle");
    }

    [Fact]
    public void ReturningFromAnExerciseShowsSuitMenuAndDoneMarks()
    {
        FinishRun();
        var ui = Returned();
        Assert.Equal("NPCsports(Clone)", Worn(ui));
        // Only the run entry carries a done mark after the run alone.
        Assert.True(Mark(ui.sportsMenu.runImage));
        Assert.Equal(1, Marks(ui));
    }

    [Fact]
    public void AllThreeExercisesDoneCompleteTheLevelWithThreeStars()
    {
        // With run, jump and bicycle finished, the return to the dress room completes the level:
        // sports-after outfit, ToCompleteId 1 and three stars.
        var ui = AllDone();
        Assert.Equal("NPCsportsAfter(Clone)", Worn(ui));
        Assert.Equal("2", Anim(ui.dressCharacter.characterSit.GetChild(0)));
        Assert.Equal(1, GameData.Instance.ToCompleteId);
        Assert.Equal(3, Stars());
    }

    [Fact]
    public void ReplayFromStarViewPutsBackSchoolClothesWithNothingDone()
    {
        var ui = AllDone();
        Host.Click(Find("/Canvas/starView(Clone)/content/replayBtn"));
        Host.Run(1);
        // Replaying puts the school outfit back and clears every done mark, and the suit can be
        // worn again.
        Assert.Equal("NPCschool(Clone)", Worn(ui));
        Assert.Equal(0, Marks(ui));
        RunUntil(() => Finger() != null);
        DragSuit(ui, ui.dressCharacter.transform.position);
        Assert.Equal("NPCsports(Clone)", Worn(ui));
    }

    [Fact]
    public void LeavingDressRoomEarlyShowsOneStarPerExerciseDone()
    {
        FinishRun();
        Returned();
        // Leaving after one exercise shows one star and does not set the level to complete.
        Quit(true);
        Assert.Equal(1, Stars());
        Assert.Equal(0, GameData.Instance.ToCompleteId);
    }

    [Fact]
    public void SuitDroppedBesideCharacterGoesBackUnworn()
    {
        var ui = Open<TrainingDressUI>("Level1");
        RunUntil(() => Finger() != null);
        // The character sits at the origin with a 2 by 4 collider spanning x -1 to 1 and y -2 to
        // 2, so (-4, 4) misses it and the suit returns to (-4, 0) with the first mirror sprite.
        DragSuit(ui, new Vector3(-4, 4, 0));
        Host.Run(1);
        Assert.Equal("NPCschool(Clone)", Worn(ui));
        Assert.Equal(ui.clothsTool.mirrorSprite1, ui.clothsTool.mirrorRender.sprite);
        Assert.Equal(new Vector3(-4, 0, 0), ui.clothsTool.transform.position);
    }

    [Fact]
    public void SportsMenuIgnoresTapsWhileSlidingAndAfterTheFirstChoice()
    {
        FinishWear();
        var ui = Open<TrainingDressUI>("Level1");
        // This tap falls during the three-second slide and is ignored; the next run tap is taken,
        // and the jump tap 1.8 s later must not replace it.
        Host.Click(ui.sportsMenu.runImage.gameObject);
        Host.Run(3);
        Assert.False(Playing("Training/hannah09"));
        Host.Click(ui.sportsMenu.runImage.gameObject);
        Host.Run(1.8f);
        Host.Click(ui.sportsMenu.jumpImage.gameObject);
        RunUntil(() => Host.SceneName != "Level1");
        Assert.Equal("Level1_Run", Host.SceneName);
    }

    // ---------- H, I. run and bicycle ----------

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TapThenCountdownShowsPedalsHeartBarAndFinger(bool bicycle)
    {
        var ui = Open<TrainingUI>(bicycle ? "Level1_Bicycle" : "Level1_Run");
        var pedal = Find("/Canvas/pedalL");
        Assert.False(pedal.activeSelf);
        // OnClick is called directly, then one frame lets the tap screen hide and the countdown
        // mask show.
        ui.tapBegin.OnClick();
        Host.Step();
        Assert.False(ui.tapBegin.gameObject.activeSelf);
        Assert.True(ui.go321.mask.gameObject.activeSelf);
        // 2.2 s covers the 3-2-1 countdown, after which both pedals, the heart bar and a hint at
        // the left pedal appear.
        Host.Run(2.2f);
        Assert.False(ui.go321.mask.gameObject.activeSelf);
        Assert.True(pedal.activeSelf && Find("/Canvas/pedalR").activeSelf && Find("/Canvas/heart").activeSelf);
        Assert.Equal(pedal.transform.position + new Vector3(0.5f, -0.5f, 0), Finger().transform.position);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PedallingInTurnRunsAndFillsHeartBar(bool bicycle)
    {
        Started(bicycle ? "Level1_Bicycle" : "Level1_Run");
        var girl = One<RunCharacter>();
        Pedal("L");
        // After a left step the hint moves to the right pedal, and after the right step it goes
        // away.
        Assert.Equal(Find("/Canvas/pedalR").transform.position + new Vector3(0.5f, -0.5f, 0), Finger().transform.position);
        Pedal("R");
        Assert.Null(Finger());
        Assert.Equal(2, girl.runCount);
        Assert.Equal("run", Anim(girl));
        // Two of fifty steps put the mask at 2 / 50 = 0.04 on a bar running from 0 to 1.
        Assert.Equal(2f / 50, Find("/Canvas/heart/mask").transform.localPosition.y, 3);
        // A second without pedalling drops the girl back to Standby.
        Host.Run(1);
        Assert.Equal("Standby", Anim(girl));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FiftyStepsReturnToDressRoomWithExerciseMarked(bool bicycle)
    {
        FinishWear();
        Started(bicycle ? "Level1_Bicycle" : "Level1_Run");
        // 25 left-right pairs make the fifty steps; hannah16 must play after the run but not after
        // the bicycle.
        for (int i = 0; i < 25; i++) { Pedal("L"); Pedal("R"); }
        Assert.Equal(bicycle, !Playing("Training/hannah16"));
        var ui = Back();
        Assert.True(Mark(bicycle ? ui.sportsMenu.bicycleImage : ui.sportsMenu.runImage));
        Assert.Equal(1, Marks(ui));
    }

    [Fact]
    public void PedalsTakeNoTapOutOfTurnOrWhileBusyAndSpeedStaysCapped()
    {
        Started("Level1_Run");
        var girl = One<RunCharacter>();
        Pedal("R");
        Pedal("L");
        Pedal("L");
        // R first is out of turn and the second L repeats the last side, so only one step counts.
        Assert.Equal(1, girl.runCount);
        Tap("R");
        Tap("L");
        Host.Step();
        Tap("R");
        // Of three taps made without waiting, only two add to the count.
        Assert.Equal(3, girl.runCount);
        for (int i = 0; i < 4; i++) { Pedal("R"); Pedal("L"); }
        // Eight more quick steps push the animation speed up, but it must stay between 1.9 and 2.
        Assert.InRange(girl.GetComponent<SkeletonAnimation>().timeScale, 1.9f, 2f);
    }

    [Theory]
    [InlineData("Level1_Run")]
    [InlineData("Level1_Bicycle")]
    [InlineData("Level1_Jump")]
    public void QuittingAfterConfirmingReturnsToDressRoomUnmarked(string scene)
    {
        FinishWear();
        Started(scene);
        // Confirming the home button from any exercise returns to the dress room with no done
        // mark.
        Assert.Equal("Are you sure you want to return to the dress room?", Quit(true));
        var ui = Back();
        Assert.Equal(0, Marks(ui));
    }

    [Fact]
    public void QuitAnsweredNoKeepsTheExerciseGoing()
    {
        Started("Level1_Run");
        Quit(false);
        // Five seconds after answering no the scene is unchanged and a left step still counts.
        Host.Run(5);
        Assert.Equal("Level1_Run", Host.SceneName);
        Pedal("L");
        Assert.Equal(1, One<RunCharacter>().runCount);
    }

    // ---------- J. jump ----------

    [Fact]
    public void JumpStartsDroppingIconsWithZoneAndFingerOnTheFirstInZone()
    {
        var ui = Started("Level1_Jump") as TrainingJumpUI;
        Assert.True(ui.jumpMenu.gameObject.activeSelf && ui.heartBar.gameObject.activeSelf);
        WaitInZone();
        // The icon in its zone shows the correct-zone sprite, and a finger hint points at it.
        Assert.Equal(InZone().correctZoneSprite, InZone().actionZone.sprite);
        Assert.NotNull(Finger());
    }

    [Fact]
    public void TappingTheActionInZoneJumpsWithStarsAndFillsHeartBar()
    {
        var ui = Started("Level1_Jump") as TrainingJumpUI;
        var action = WaitInZone();
        Host.Click(action.gameObject);
        // The jump animation ends with the action's digit: tapping action2 plays jump2.
        Assert.Equal("jump" + action.name.Last(), Anim(ui.jumpCharacter));
        Assert.Null(Finger());
        Assert.NotNull(Kids(Find("/Canvas")).FirstOrDefault(t => t.name.StartsWith("8star")));
        Host.Run(1.1f);
        Assert.Equal(1, ui.jumpCharacter.jumpCount);
        Assert.Equal("Standby", Anim(ui.jumpCharacter));
        // One jump of the ten fills the bar to 0.1 on its 0 to 1 range.
        Assert.Equal(0.1f, ui.heartBar.mask.localPosition.y, 3);
    }

    [Fact]
    public void MistimedOrWrongActionTapOnlyClicks()
    {
        var ui = Started("Level1_Jump") as TrainingJumpUI;
        // Child 0 is tapped before any icon is in its zone, so only the click sound plays.
        Host.Click(ui.jumpMenu.GetChild(0).gameObject);
        Assert.True(Playing("UI/button36"));
        var action = WaitInZone();
        // Tapping a different action than the one in its zone must not jump or spawn stars.
        Host.Click(Kids(ui.jumpMenu.gameObject).First(t => t != action.transform).gameObject);
        Host.Run(1.1f);
        Assert.Equal(0, ui.jumpCharacter.jumpCount);
        Assert.DoesNotContain(Kids(Find("/Canvas")), t => t.name.StartsWith("8star"));
    }

    [Fact]
    public void TenJumpsReturnToDressRoomWithJumpMarked()
    {
        FinishWear();
        Started("Level1_Jump");
        for (int i = 0; i < 10; i++)
        {
            Host.Click(WaitInZone().gameObject);
            Host.Run(1.1f);
        }
        // Ten timed jumps finish the exercise, and every falling icon is hidden afterwards.
        Assert.All(Find("/Canvas/jumpMenu").GetComponentsInChildren<ActionIconDown>(), a => Assert.False(a.iconDown.gameObject.activeSelf));
        var ui = Back();
        Assert.True(Mark(ui.sportsMenu.jumpImage));
    }

    // ---------- builders and player steps ----------

    static TrainingDressUI Back()
    {
        // An exercise ends by loading Level1 again; half a second lets the rebuilt dress room
        // start before it is returned.
        RunUntil(() => Host.SceneName == "Level1");
        Host.Run(0.5f);
        return One<TrainingDressUI>();
    }

    static T One<T>() where T : Object => Object.FindObjectOfType<T>();

    static FingerTips Finger() => One<FingerTips>();

    /// <summary>
    /// An entry counts as done when its first child, the done mark, is active.
    /// </summary>
    static int Marks(TrainingDressUI ui) => Kids(ui.sportsMenu.gameObject).Count(Mark);

    static T Open<T>(string scene) where T : Component
    {
        // A null scene only steps and returns what is already there; otherwise the single Step
        // lets the host finish the load so the scene's builder objects can be found.
        if (scene != null) SceneManager.LoadSceneAsync(scene);
        Host.Step();
        return Object.FindObjectOfType<T>();
    }

    static TrainingDressUI Returned()
    {
        FinishWear();
        var ui = Open<TrainingDressUI>("Level1");
        // Three seconds let the sports menu finish sliding in, so taps on it are taken.
        Host.Run(3);
        return ui;
    }

    static TrainingDressUI AllDone()
    {
        FinishRun();
        FinishJump();
        FinishBicycle();
        var ui = Returned();
        // With every exercise done, the level first shows its photo; closing it and waiting four
        // seconds brings up the star view.
        RunUntil(() => One<LevelPhoto>() != null);
        Host.Run(1);
        Host.Click(Find("/Canvas/LevelPhoto(Clone)/content/closeBtn"));
        Host.Run(4);
        return ui;
    }

    static TrainingUI Started(string scene)
    {
        var ui = Open<TrainingUI>(scene);
        // 2.2 s covers the countdown, so the exercise is running when this returns.
        ui.tapBegin.OnClick();
        Host.Run(2.2f);
        return ui;
    }

    static void DragSuit(TrainingDressUI ui, Vector3 to)
    {
        var tool = ui.clothsTool.transform;
        // Drags in ten steps from the suit's screen point to the target's, both converted through
        // the main camera GameTest creates.
        Host.Drag(tool.gameObject, Camera.main.WorldToScreenPoint(tool.position), Camera.main.WorldToScreenPoint(to), 10);
    }

    static string Quit(bool yes)
    {
        Host.Click(Find("/Canvas/public_btn_list/btn_home"));
        RunUntil(() => One<ConfirmPopUpController>() != null);
        // The confirm text is read after its opening effect, so callers can check the message
        // before it is answered.
        Host.Run(1);
        var text = One<ConfirmPopUpController>().txtInfo.text;
        Host.Click(Find("/Canvas/ConfirmPopUp(Clone)/Content/" + (yes ? "btn_yes" : "btn_close")));
        // Yes waits four seconds for the scene change away; no only waits for the pop-up to close.
        Host.Run(yes ? 4 : 1);
        return text;
    }

    /// <summary>
    /// Calls the pedal's handler directly, without a pointer event and without any wait.
    /// </summary>
    static void Tap(string side) => Find("/Canvas/pedal" + side).GetComponent<Pedal>().OnClickBtn();

    static void Pedal(string side)
    {
        Tap(side);
        // 0.35 s lets one step finish before the next pedal is pressed.
        Host.Run(0.35f);
    }

    static ActionIconDown WaitInZone()
    {
        // Fails if no icon reaches its zone within five seconds, then waits a further 0.1 s before
        // returning it.
        RunUntil(() => InZone() != null, 5);
        Host.Run(0.1f);
        return InZone();
    }

    /// <summary>
    /// The icon whose ActionCorrect returns true is taken as the one in its zone; null when none
    /// is.
    /// </summary>
    static ActionIconDown InZone() => Find("/Canvas/jumpMenu").GetComponentsInChildren<ActionIconDown>().FirstOrDefault(a => a.ActionCorrect());

    static int Stars() => Kids(Find("/Canvas/starView(Clone)/content/stars")).Count(t => t.gameObject.activeSelf);

    /// <summary>
    /// The first child of characterSit is the worn outfit, named after its prefab with (Clone)
    /// appended.
    /// </summary>
    static string Worn(TrainingDressUI ui) => ui.dressCharacter.characterSit.GetChild(0).name;

    /// <summary>
    /// Reads the animation playing on track 0 of the object's Spine component.
    /// </summary>
    static string Anim(Component c) => c.GetComponent<SkeletonAnimation>().state.GetCurrent(0).Animation.Name;

    static bool Mark(Transform sport) => sport.GetChild(0).gameObject.activeSelf;

    static Transform[] Kids(GameObject go) => Enumerable.Range(0, go.transform.childCount).Select(go.transform.GetChild).ToArray();

    static GameObject Find(string path)
    {
        // Searching from index 1 skips the leading slash: "/Canvas/pedalL" becomes
        // GameObject.Find("/Canvas") plus Transform.Find("pedalL"), which, unlike GameObject.Find,
        // also reaches inactive children.
        int i = path.IndexOf('/', 1);
        return i < 0 ? GameObject.Find(path) : GameObject.Find(path[..i]).transform.Find(path[(i + 1)..]).gameObject;
    }

    /// <summary>
    /// Compares only the clip's name against the last path segment, so "Training/hannah09" matches
    /// a clip named hannah09.
    /// </summary>
    static bool Playing(string clip) =>
        Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>().Any(s => s.isPlaying && clip.EndsWith("/" + s.clip.name));

    /// <summary>
    /// Builds the event system, game layer and public button list with its sound toggle and shop,
    /// home and photo buttons, shared by every scene of the level.
    /// </summary>
    static PublicBtnListController Stage()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Scene("/GameLayer");
        var list = Scene("/Canvas/public_btn_list");
        Add<Toggle>(list, "btn_sound");
        Child(list, "btn_shop");
        Child(list, "btn_home");
        Child(list, "btn_photo");
        return list.AddComponent<PublicBtnListController>();
    }

    static Transform Sub(GameObject parent, string path) => Child(parent, path).transform;

    static Sprite S(string name) => Resources.Load<Sprite>(name);

    static T Add<T>(GameObject parent, string path) where T : Component => Child(parent, path).AddComponent<T>();

    /// <summary>
    /// Builds the dress room: a character at the origin with a 2 by 4 body collider, the sports
    /// menu, and the suit at (-4, 0) with its images, stars and three mirror sprites.
    /// </summary>
    static void Dress()
    {
        var ui = new GameObject("UI").AddComponent<TrainingDressUI>();
        ui.publicBtnListController = Stage();
        ui.dressCharacter = Scene("/GameLayer/character").AddComponent<DressCharacter>();
        ui.dressCharacter.characterSit = Sub(ui.dressCharacter.gameObject, "sit");
        Add<BoxCollider2D>(ui.dressCharacter.gameObject, "colliders/body").size = new Vector2(2, 4);
        var menu = ui.sportsMenu = Scene("/Canvas/menu").AddComponent<SportsMenu>();
        // Sub returns the done mark, so its parent is the entry; creating run, jump, bicycle in
        // this order fixes their child indexes 0, 1 and 2.
        menu.runImage = Sub(menu.gameObject, "run/done").parent;
        menu.jumpImage = Sub(menu.gameObject, "jump/done").parent;
        menu.bicycleImage = Sub(menu.gameObject, "bicycle/done").parent;
        var tool = ui.clothsTool = Scene("/Canvas/suit").AddComponent<ClothsTool>();
        tool.transform.position = new Vector3(-4, 0, 0);
        tool.dressUI = ui;
        tool.collidersContainer = ui.dressCharacter.transform.Find("colliders");
        tool.tool_default_Image = Add<Image>(tool.gameObject, "image");
        tool.clothBottom = Add<Image>(tool.gameObject, "bottom");
        tool.stars = Sub(tool.gameObject, "stars");
        tool.mirrorRender = Scene("/GameLayer/mirror").AddComponent<SpriteRenderer>();
        (tool.mirrorSprite1, tool.mirrorSprite2, tool.mirrorSprite3) = (S("m1"), S("m2"), S("m3"));
        tool.bottomSpriteAfter = S("b2");
    }

    static T Exercise<T>() where T : TrainingUI
    {
        var ui = new GameObject("UI").AddComponent<T>();
        ui.publicBtnListController = Stage();
        ui.tapBegin = Scene("/Canvas/tap").AddComponent<TapBegin>();
        ui.tapBegin.content = Sub(ui.tapBegin.gameObject, "content");
        ui.go321 = Scene("/Canvas/go321").AddComponent<Go321>();
        ui.go321.mask = Sub(ui.go321.gameObject, "mask");
        ui.go321.numImage = Add<Image>(ui.go321.gameObject, "num");
        // The countdown's sprites are listed in display order, 3 then 2 then 1.
        ui.go321.sprites = new[] { S("3"), S("2"), S("1") };
        return ui;
    }

    static HeartBar Heart()
    {
        var bar = Scene("/Canvas/heart").AddComponent<HeartBar>();
        bar.mask = Sub(bar.gameObject, "mask");
        bar.lowPos = Sub(bar.gameObject, "low");
        bar.highPos = Sub(bar.gameObject, "high");
        // Low stays at 0 and high sits at 1, so the mask's local y equals the filled fraction.
        bar.highPos.localPosition = new Vector3(0, 1, 0);
        return bar;
    }

    static void Pedals(bool bicycle)
    {
        var girl = Scene("/GameLayer/girl").AddComponent<RunCharacter>();
        girl.gameObject.AddComponent<SkeletonAnimation>();
        var left = Scene("/Canvas/pedalL").AddComponent<Pedal>();
        var right = Scene("/Canvas/pedalR").AddComponent<Pedal>();
        // The left pedal stays at the origin and the right one moves to (3, -3), so a finger hint
        // at each can be told apart.
        right.transform.position = new Vector3(3, -3, 0);
        if (bicycle)
        {
            var b = Exercise<TrainingBicycleUI>();
            b.runCharacter = girl; b.pedalL = left; b.pedalR = right; b.heartBar = Heart();
        }
        else
        {
            var r = Exercise<TrainingRunUI>();
            r.runCharacter = girl; r.pedalL = left; r.pedalR = right; r.heartBar = Heart();
        }
    }

    static void Jumper()
    {
        var ui = Exercise<TrainingJumpUI>();
        ui.heartBar = Heart();
        ui.jumpCharacter = Scene("/GameLayer/girl").AddComponent<JumpCharacter>();
        ui.jumpCharacter.gameObject.AddComponent<SkeletonAnimation>();
        ui.jumpMenu = Scene("/Canvas/jumpMenu").transform;
        // Three action icons at x = -2, 0 and 2, each with a falling icon, a zone image and the
        // same correct-zone sprite.
        for (int i = 1; i <= 3; i++)
        {
            var action = Add<ActionIconDown>(ui.jumpMenu.gameObject, "action" + i);
            action.transform.position = new Vector3(2 * i - 4, -3, 0);
            action.iconDown = Add<Image>(action.gameObject, "icon");
            action.actionZone = Add<Image>(action.gameObject, "zone");
            action.correctZoneSprite = S("zoneOk");
        }
    }
}
