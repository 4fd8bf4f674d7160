/*
 * Tests for level 5, where a teammate throws a flyer up and the player steers her by holding the
 * pointer while balls and stars bounce her higher. The constructor and Build put together the
 * shared scene and the CheerLeadUI with its jumper, camera, backgrounds, teammate, ball manager,
 * record marker, countdown, fade, score texts and buttons. Build's arguments set the saved best,
 * the flyer's mass and whether balls can be hit at all. Throw and Fly move a test to take-off or
 * to landing, and the tests then check the scores, steering, balls, record marker, end animations,
 * stars and the state left after a replay. With the defaults a flight peaks at 50 feet, and
 * several tests rely on that figure.
 */
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 5: the cheerleader flight (CheerLeadUI and its flyer, teammate, balls and record).</summary>
public class Level5Tests : GameTest
{
    /// <summary>
    /// Set by Build and read by every test.
    /// </summary>
    CheerLeadUI ui;
    HighJumper jumper;
    /// <summary>
    /// The flyer's Rigidbody2D; its mass comes from Build and decides how she lands.
    /// </summary>
    Rigidbody2D body;

    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets the level id and the loader,
    /// book, end views and confirm pop-up anew.
    /// </summary>
    public Level5Tests()
    {
        GameData.Instance.CurrentLevelId = 5;
        AddLoader();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        AddBook();
        AddEndViews();
        AddConfirm();
    }

    /// <summary>The level scene: flyer (with her camera) under the floor, teammate, balls, record marker, UI.</summary>
    void Build(int best = 0, float mass = 1f, float ballRadius = 0f)
    {
        // best sets the saved MaxScore that the Best texts and the record marker start from.
        GameData.Instance.MaxScore = best;
        // Both end prefabs carry a SkeletonAnimation because the tests read their timeScale once
        // their clones appear under the floor.
        foreach (var end in new[] { "successAnimation", "failedAnimation" }) Prefab(end).AddComponent<SkeletonAnimation>();
        var root = Scene("/Canvas/UI");
        root.SetActive(false);
        ui = root.AddComponent<CheerLeadUI>();
        var floor = Scene("/GameLayer/Floor");
        // The floor is 20 units wide with its top at y -0.5, and the flyer is its child, so a
        // landing comes to rest on it.
        floor.transform.position = new Vector3(0, -1, 0);
        floor.AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
        var flyer = Scene("/GameLayer/Floor/HighJumper");
        (body = flyer.AddComponent<Rigidbody2D>()).mass = mass;
        flyer.AddComponent<BoxCollider2D>();
        jumper = ui.highJumper = flyer.AddComponent<HighJumper>();
        jumper.jumperAnimation = flyer.AddComponent<SkeletonAnimation>();
        jumper.jumperCamera = Child(flyer, "Camera").AddComponent<Camera>();
        var bgs = Scene("/GameLayer/bgs");
        jumper.backGroundManager = bgs.AddComponent<BackGroundManager>();
        jumper.backGroundManager.backGround1 = Child(bgs, "1").transform;
        jumper.backGroundManager.backGround2 = Child(bgs, "2").transform;
        ui.teammate = Scene("/GameLayer/teammate").AddComponent<Teammate>();
        ui.teammate.teammateAnimation = ui.teammate.gameObject.AddComponent<SkeletonAnimation>();
        ui.ballManager = Scene("/GameLayer/balls").AddComponent<BallManager>();
        // With ballRadius 0 the balls and stars have no collider, so she rises on the throw alone.
        ui.ballManager.ballPrefab = Ball<JumpBall>("ball", ballRadius);
        ui.ballManager.starPrefab = Ball<JumpStar>("star", ballRadius);
        var record = Scene("/GameLayer/record");
        record.AddComponent<SkeletonAnimation>();
        ui.breakRecord = record.AddComponent<BreakRecord>();
        ui.moreGames = Scene("/GameLayer/MoreGameButton").transform;
        ui.tapBegin = Scene("/Canvas/tap").AddComponent<TapBegin>();
        ui.tapBegin.content = Child(ui.tapBegin.gameObject, "content").transform;
        ui.tapBegin.gameObject.SetActive(false);
        ui.go321 = Scene("/Canvas/go321").AddComponent<Go321>();
        ui.go321.mask = Child(ui.go321.gameObject, "mask").transform;
        ui.go321.numImage = Child(ui.go321.gameObject, "num").AddComponent<Image>();
        ui.go321.sprites = new[] { "3", "2", "1" }.Select(Resources.Load<Sprite>).ToArray();
        ui.replayController = Scene("/Canvas/replay").AddComponent<ReplayController>();
        ui.fadeLayer = Scene("/Canvas/fade").AddComponent<FadeLayer>();
        // A fully transparent fade image to start with.
        ui.fadeLayer.gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        // Local helper that creates a Text under the Canvas path; the two tuple lines fill both
        // sets of score texts.
        Text T(string path) => Scene("/Canvas/" + path).AddComponent<Text>();
        (ui.currentScoreTxt, ui.needScoreTxt, ui.maxScoreTxt) = (T("score/current"), T("score/need"), T("score/max"));
        (ui.currentScoreTxtMain, ui.needScoreTxtMain, ui.maxScoreTxtMain) = (T("main/current"), T("main/need"), T("main/max"));
        var btns = Scene("/Canvas/public_btn_list");
        Child(btns, "btn_sound").AddComponent<Toggle>();
        Child(btns, "btn_shop");
        Child(btns, "btn_home");
        Child(btns, "btn_photo");
        ui.publicBtnListController = btns.AddComponent<PublicBtnListController>();
        root.SetActive(true);
        Host.Step();
    }

    /// <summary>A ball or star prefab; with radius 0 it has no collider and is never hit.</summary>
    static Transform Ball<T>(string path, float radius) where T : JumpBall
    {
        var go = Prefab(path);
        // Triggers only, so a hit is found by overlap and does not push her physically.
        if (radius > 0) { var c = go.AddComponent<CircleCollider2D>(); c.radius = radius; c.isTrigger = true; }
        go.AddComponent<T>();
        return go.transform;
    }

    static bool Playing(string path)
    {
        // Returns false rather than throwing when no AudioManager exists yet.
        var audio = Object.FindObjectOfType<AudioManager>();
        return audio != null && audio.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip == Resources.Load<AudioClip>(path));
    }

    /// <summary>
    /// Name of the animation on track 0, or null when the track is empty.
    /// </summary>
    static string Anim(SkeletonAnimation anim) => anim.state.GetCurrent(0)?.Animation.Name;

    static void Tap(string path)
    {
        Host.Click(GameObject.Find(path));
        Host.Run(1f);
    }

    /// <summary>Waits for the book to close by itself and taps to begin; returns when she is thrown.</summary>
    void Throw()
    {
        RunUntil(() => ui.tapBegin.gameObject.activeSelf);
        // Calls OnClick directly instead of simulating a click, then allows 5 seconds for the
        // countdown and throw.
        ui.tapBegin.OnClick();
        RunUntil(() => jumper.IsJumping, 5f);
    }

    void Fly()
    {
        Throw();
        // IsJumping turns false on landing; 30 seconds covers a whole flight.
        RunUntil(() => !jumper.IsJumping, 30f);
    }

    /// <summary>Holds the pointer still at screen x (mid height) for some frames, then lifts it.</summary>
    static void Hold(float x, int frames) => Host.Drag(GameObject.Find("/GameLayer"), new Vector2(x, 384), new Vector2(x, 384), frames);

    [Fact]
    public void TheLevelStartsWithItsBookAndTheScores()
    {
        Build(best: 42);
        Assert.Equal("Current: 0 Feet", ui.currentScoreTxtMain.text);
        Assert.Equal("Target: 100 Feet", ui.needScoreTxt.text);
        Assert.Equal("Best: 42 Feet", ui.maxScoreTxtMain.text);
        Assert.False(ui.replayController.gameObject.activeSelf || jumper.gameObject.activeSelf);
        // The voice clip plays while the book is still open.
        RunUntil(() => Playing("CheerLead/hannah38"));
        Assert.NotNull(Object.FindObjectOfType<LevelBook>());
        Assert.False(ui.tapBegin.gameObject.activeSelf);
        // The tap prompt only appears once the book has closed itself, within 12 seconds.
        RunUntil(() => ui.tapBegin.gameObject.activeSelf, 12f);
        Assert.Null(Object.FindObjectOfType<LevelBook>());
    }

    [Fact]
    public void TappingCountsDownThenTheTeammateThrowsTheFlyerUp()
    {
        Build();
        RunUntil(() => ui.tapBegin.gameObject.activeSelf);
        ui.tapBegin.OnClick();
        Assert.False(ui.tapBegin.gameObject.activeSelf);
        // The countdown runs first, and the teammate's throw animation starts within 2.2 seconds
        // while the flyer is still hidden.
        RunUntil(() => Anim(ui.teammate.teammateAnimation) == "2upthrow", 2.2f);
        Assert.False(jumper.gameObject.activeSelf);
        RunUntil(() => jumper.IsJumping, 1.1f);
        Assert.Equal("9schoolmate", Anim(ui.teammate.teammateAnimation));
        Assert.Equal("3fly", Anim(jumper.jumperAnimation));
        Assert.True(Playing("CheerLead/fly"));
        // Her camera takes depth 0 during the flight; after landing it is -2.
        Assert.Equal(0f, jumper.jumperCamera.depth);
        Assert.False(ui.moreGames.gameObject.activeSelf);
        Host.Run(1f);
        // One second after release she is between 25 and 31 units up.
        Assert.InRange(jumper.transform.position.y, 25f, 31f);
    }

    [Fact]
    public void HoldingThePointerSteersTheFlyerAndTheCameraAndBackgroundsFollow()
    {
        Build();
        Throw();
        Hold(960, 30);
        Host.Run(1.1f);
        // Holds at the two x positions take her to plus and minus 35/6 on x, so each hold steers
        // toward its own side.
        Assert.Equal(35f / 6f, jumper.transform.position.x, 3);
        Hold(64, 30);
        Host.Run(1.1f);
        Assert.Equal(-35f / 6f, jumper.transform.position.x, 3);
        var cam = jumper.jumperCamera.transform.position;
        // The camera follows her height only and keeps x at 0.
        Assert.Equal(0f, cam.x);
        Assert.Equal(jumper.transform.position.y, cam.y, 3);
        float bg1 = jumper.backGroundManager.backGround1.position.y, bg2 = jumper.backGroundManager.backGround2.position.y;
        // Backgrounds are 10-unit tiles: bg1 snaps to the nearest multiple of 10 and bg2 sits on
        // the side where the camera is. For example cam y 27 gives bg1 30 and bg2 20.
        Assert.Equal(10 * System.MathF.Round(cam.y / 10), bg1);
        Assert.Equal(cam.y > bg1 ? bg1 + 10 : bg1 - 10, bg2);
    }

    [Fact]
    public void BallsAppearAboveHerAndBounceHerHigherWhenHit()
    {
        Build(ballRadius: 7f);
        Throw();
        RunUntil(() => ui.ballManager.transform.childCount > 0, 1f);
        float cam = jumper.jumperCamera.transform.position.y;
        // The first wave has three balls, each between 5.12 and 7.12 units above the camera.
        Assert.Equal(3, ui.ballManager.transform.childCount);
        Assert.All(ui.ballManager.GetComponentsInChildren<JumpBall>(), b => Assert.InRange(b.transform.position.y, cam + 5.12f, cam + 7.12f));
        // Either the ball effect or the star effect counts as a hit; the 7-unit radius makes a hit
        // within a second near certain.
        RunUntil(() => GameObject.Find("/Canvas/13hit(Clone)") != null || GameObject.Find("/Canvas/14hit(Clone)") != null, 1f);
        Assert.Equal("4fly2", Anim(jumper.jumperAnimation));
        Assert.True(Playing("CheerLead/select_filtericon8") || Playing("CheerLead/select_filtericon2"));
        Host.Run(5f);
        // Above 60 proves the hit added height, since an unhit flight peaks at 50.
        Assert.True(jumper.transform.position.y > 60f, "higher than a throw alone reaches");
    }

    [Fact]
    public void PassingTheBestMovesItAndPlaysTheRecordEffectOnce()
    {
        Build(best: 20);
        Throw();
        var record = ui.breakRecord.GetComponent<SkeletonAnimation>();
        // The record marker starts at the saved best height, showing its first animation.
        Assert.Equal(20f, record.transform.position.y);
        Assert.Equal("1newhighscore", Anim(record));
        RunUntil(() => jumper.transform.position.y >= 21f);
        // One more step lets the best text and the marker react to the crossing.
        Host.Step();
        Assert.Equal("Best: 21 Feet", ui.maxScoreTxtMain.text);
        Assert.Equal("2disappear", Anim(record));
        // Once passed, the marker is parented to the flyer and moves with her.
        Assert.Same(jumper.transform, record.transform.parent);
        var played = record.state.GetCurrent(0);
        RunUntil(() => !jumper.IsUp);
        Assert.Equal("Best: 50 Feet", ui.maxScoreTxt.text);
        // The disappear animation entry is the same object at the top, so the effect played once
        // and was not restarted.
        Assert.Same(played, record.state.GetCurrent(0));
        Assert.False(record.gameObject.activeSelf);
    }

    [Fact]
    public void LandingSavesTheBestAndShowsTheFailure()
    {
        Build();
        Fly();
        // After landing she is back at local x 0 and the teammate stands 0.3 above her.
        Assert.Equal(0f, jumper.transform.localPosition.x);
        Assert.Equal(jumper.transform.position.y + 0.3f, ui.teammate.transform.position.y, 3);
        Assert.Equal(-2f, jumper.jumperCamera.depth);
        Assert.Equal("7Floor", Anim(jumper.jumperAnimation));
        Assert.True(ui.moreGames.gameObject.activeSelf);
        Hold(960, 10);
        // Steering has no effect once she has landed.
        Assert.Equal(0f, jumper.transform.position.x);
        LoadSaves();
        // Reloading the saves shows the peak of 50 was stored.
        Assert.Equal(50, GameData.Instance.MaxScore);
        Host.Run(1.2f);
        Assert.Equal("8Floor2", Anim(jumper.jumperAnimation));
        RunUntil(() => GameObject.Find("/GameLayer/Floor/failedAnimation(Clone)") != null, 0.5f);
        var end = GameObject.Find("/GameLayer/Floor/failedAnimation(Clone)").GetComponent<SkeletonAnimation>();
        // The failure animation is spawned paused, then starts playing within 0.6 seconds.
        Assert.Equal(0f, end.timeScale);
        Assert.False(jumper.gameObject.activeSelf || ui.teammate.gameObject.activeSelf);
        // The voice the successful landing plays is silent here.
        Assert.False(Playing("Training/hannah16"));
        RunUntil(() => end.timeScale == 1f, 0.6f);
        RunUntil(() => Playing("CheerLead/hannah44"), 2.1f);
    }

    static StarView Stars()
    {
        RunUntil(() => Object.FindObjectOfType<StarView>() != null);
        // The stars appear over time after the StarView is created; 3.5 seconds lets them all
        // show.
        Host.Run(3.5f);
        return Object.FindObjectOfType<StarView>();
    }

    /// <summary>
    /// Counts how many of the first three star children are active.
    /// </summary>
    static int Shown(StarView view) => Enumerable.Range(0, 3).Count(i => view.levelStars.GetChild(i).gameObject.activeSelf);

    [Fact]
    public void ASuccessfulLandingCelebratesAndCompletesTheLevelWithThreeStars()
    {
        // At half mass the landing succeeds.
        Build(mass: 0.5f);
        Throw();
        RunUntil(() => !jumper.IsUp);
        // Two seconds after the top she is dropped to within a screen of the floor (a free fall would take 6 s).
        RunUntil(() => !jumper.IsJumping, 3f);
        Assert.True(Playing("Training/hannah16"));
        RunUntil(() => GameObject.Find("/GameLayer/Floor/successAnimation(Clone)") != null, 1.6f);
        RunUntil(() => GameObject.Find("/Canvas/15love(Clone)") != null, 5.6f);
        // Completion is not recorded during the celebration, only once the photo appears.
        Assert.Equal(0, GameData.Instance.ToCompleteId);
        RunUntil(() => Object.FindObjectOfType<LevelPhoto>() != null, 10.1f);
        Assert.Equal(5, GameData.Instance.ToCompleteId);
        Assert.False(ui.replayController.gameObject.activeSelf);
        Host.Run(1f);
        Tap("/Canvas/LevelPhoto(Clone)/content/closeBtn");
        Assert.Equal(3, Shown(Stars()));
    }

    [Fact]
    public void AFailedLandingOffersAReplayThatReturnsToTheTapPrompt()
    {
        Build();
        Fly();
        // After a failed landing the replay button shows within 9.1 seconds, and no photo is made.
        RunUntil(() => ui.replayController.gameObject.activeSelf, 9.1f);
        Assert.True(Playing("CheerLead/hannah41"));
        Assert.Null(Object.FindObjectOfType<LevelPhoto>());
        Host.Run(1f);
        Tap("/Canvas/replay");
        Assert.False(ui.replayController.gameObject.activeSelf);
        // The replay brings back the tap prompt and the teammate and removes the failure clone.
        Assert.True(ui.tapBegin.gameObject.activeSelf && ui.teammate.gameObject.activeSelf);
        Assert.Null(GameObject.Find("/GameLayer/Floor/failedAnimation(Clone)"));
        Assert.Equal("Current: 0 Feet", ui.currentScoreTxt.text);
        Assert.Equal("Best: 50 Feet", ui.maxScoreTxt.text);
        Fly();
        // A second equal flight leaves the best at 50.
        Assert.Equal("Best: 50 Feet", ui.maxScoreTxt.text);
    }

    [Fact]
    public void LeavingEarlyShowsTheStarViewAndItsReplayReturnsToTheTapPrompt()
    {
        Build();
        RunUntil(() => ui.tapBegin.gameObject.activeSelf);
        Tap("/Canvas/public_btn_list/btn_home");
        Tap("/Canvas/ConfirmPopUp(Clone)/Content/btn_yes");
        // Leaving before any flight shows no stars and does not complete the level.
        Assert.Equal(0, Shown(Stars()));
        Tap("/Canvas/starView(Clone)/content/replayBtn");
        Assert.Null(Object.FindObjectOfType<StarView>());
        Assert.True(ui.tapBegin.gameObject.activeSelf);
        Assert.Equal(0, GameData.Instance.ToCompleteId);
    }

    [Theory]
    [InlineData(1f)]
    [InlineData(0.5f)]
    public void AReplayDuringTheEndAnimationDropsTheLastFlightsTimersVoicesAndHeight(float mass)
    {
        Build(mass: mass);
        Fly();
        var end = GameObject.Find("/GameLayer/Floor").transform;
        // Child 0 of the floor is the flyer, so child 1 is the end animation clone; the wait is
        // for it to begin playing.
        RunUntil(() => end.childCount > 1 && end.GetChild(1).GetComponent<SkeletonAnimation>().timeScale == 1f, 3f);
        Tap("/Canvas/public_btn_list/btn_home");
        Tap("/Canvas/ConfirmPopUp(Clone)/Content/btn_yes");
        Stars();
        Tap("/Canvas/starView(Clone)/content/replayBtn");
        Assert.True(ui.tapBegin.gameObject.activeSelf);
        // Sixteen seconds covers the waits the earlier tests allow for the replay button, the
        // voice and the photo, so none of them may still fire from the flight before.
        Host.Run(16f);
        Assert.False(ui.replayController.gameObject.activeSelf || Playing("CheerLead/hannah41"));
        Assert.Equal(0, GameData.Instance.ToCompleteId);
        Assert.Null(Object.FindObjectOfType<LevelPhoto>());
        Tap("/Canvas/public_btn_list/btn_home");
        Tap("/Canvas/ConfirmPopUp(Clone)/Content/btn_yes");
        // No stars after the replay shows that the earlier flight's height was dropped too.
        Assert.Equal(0, Shown(Stars()));
    }

    /// <summary>Sizes of the ball waves spawned until she lands.</summary>
    int[] Waves()
    {
        var seen = new HashSet<Transform>();
        var waves = new List<int>();
        // Every frame, children not yet in seen are counted as new, and a frame with any new child
        // adds one wave of that size, until she lands.
        RunUntil(() =>
        {
            var balls = ui.ballManager.transform;
            int fresh = Enumerable.Range(0, balls.childCount).Count(i => seen.Add(balls.GetChild(i)));
            if (fresh > 0) waves.Add(fresh);
            return !jumper.IsJumping;
        }, 30f);
        return waves.ToArray();
    }

    [Fact]
    public void WavesShrinkWithHeightOnlyWhileRisingUnhitBallsExpireAndAReplayRestoresThree()
    {
        // At mass 0.85 the flight reaches the heights for four waves.
        Build(mass: 0.85f);
        Throw();
        // A wave a second from her release, at about 5, 35, 56 and 67 ft.
        Assert.Equal(new[] { 3, 2, 1, 1 }, Waves());
        RunUntil(() => ui.replayController.gameObject.activeSelf, 9.1f);
        // By the time the replay button shows, every unhit ball has expired.
        Assert.Equal(0, ui.ballManager.transform.childCount);
        Host.Run(1f);
        Tap("/Canvas/replay");
        Throw();
        // A replay brings back the full first wave of three.
        Assert.Equal(new[] { 3, 2, 1, 1 }, Waves());
    }

    [Fact]
    public void AStarBouncesHerOnceWithItsOwnSoundAndEffect()
    {
        Build();
        Throw();
        Host.Run(0.5f);
        var star = Scene("/GameLayer/star");
        // A hand-made star is placed 3 units above her mid-flight, so it is hit almost at once.
        star.AddComponent<CircleCollider2D>().isTrigger = true;
        star.AddComponent<JumpStar>();
        star.transform.position = jumper.transform.position + new Vector3(0, 3, 0);
        // The star's object is destroyed when hit, and the Unity null check then reports it as
        // null.
        RunUntil(() => star == null, 0.5f);
        Host.Run(0.03f);
        // Shortly after the hit her upward speed is between 19 and 20.
        Assert.InRange(body.velocity.y, 19f, 20f);
        Assert.True(Playing("CheerLead/select_filtericon2"));
        Assert.False(Playing("CheerLead/select_filtericon8"));
        Assert.Contains(new[] { "amazing", "great", "perfect", "good_job" }, v => Playing("Training/" + v));
        // Only the star's effect is created, not the ball's.
        Assert.Equal("14hit(Clone)", Assert.Single(GameObject.Find("/Canvas").GetComponentsInChildren<Transform>(), t => t.name.EndsWith("hit(Clone)")).name);
    }

    [Fact]
    public void ALowerFlightKeepsTheBestAndItsMarkerAndEarnsStarsByHeight()
    {
        Build(best: 80);
        Fly();
        LoadSaves();
        // A 50-foot peak is below the saved 80, so the best and its marker's first animation
        // remain.
        Assert.Equal(80, GameData.Instance.MaxScore);
        Assert.Equal("Best: 80 Feet", ui.maxScoreTxtMain.text);
        Assert.Equal("1newhighscore", Anim(ui.breakRecord.GetComponent<SkeletonAnimation>()));
        Host.Run(2f);
        Tap("/Canvas/public_btn_list/btn_home");
        Tap("/Canvas/ConfirmPopUp(Clone)/Content/btn_yes");
        // That height earns two of the three stars.
        Assert.Equal(2, Shown(Stars()));
    }
}
