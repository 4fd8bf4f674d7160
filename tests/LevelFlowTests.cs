/*
 * Drives level 2 through the shared level flow: the story book, the tools, the level photo, the
 * star view and the ways back to the map. The constructor wires every scene reference SpaUI needs
 * while its root is inactive, activates it and steps the host once. The helpers build on each
 * other: FinishAll waits out the book and finishes the tools, Complete adds the photo and its
 * close, and Stars waits for the star view and its reveal. Tests check saved GameData, which clips
 * the AudioManager is playing and which objects exist in the scene.
 */
using System.IO;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The flow every level shares (UIController), played through the spa level.</summary>
public class LevelFlowTests : GameTest
{
    SpaUI ui;
    EventSystem events;

    public LevelFlowTests()
    {
        // Several later checks follow from this id: the picture name phone_2, the "Level 2" star
        // view text and ToCompleteId turning to 2.
        GameData.Instance.CurrentLevelId = 2;
        AddLoader();
        // The test keeps the EventSystem so it can check that input is switched off while the book
        // narrates and switched back on after it closes.
        events = new GameObject("EventSystem").AddComponent<EventSystem>();
        Scene("/GameLayer");
        var levelBook = AddBook();
        var close = Child(levelBook.gameObject, "close");
        // The close object needs a 2D collider to receive the MouseDown the first test sends while
        // UI input is off.
        close.AddComponent<BoxCollider2D>();
        close.AddComponent<BookCloseBtn>().levelBook = levelBook;
        AddEndViews();
        Popup<RateUS>("list_rateUS", "content/btn_cancel", "content/btn_close", "content/btn_ok");
        AddConfirm();

        var root = Scene("/Canvas/UI");
        // The root stays inactive until every SpaUI field is set, so Unity runs SpaUI's start-up
        // methods only once the references are complete.
        root.SetActive(false);
        ui = root.AddComponent<SpaUI>();
        ui.toolsPlate = Scene("/Canvas/tools").AddComponent<ToolsPlate>();
        ui.toolsPlate.touchBlockLayer = Scene("/Canvas/block").transform;
        // Five tools named tool1 to tool5; completion needs all five names finished, and getTool
        // finds a tool by one of these names.
        for (int i = 1; i <= 5; i++) Child(ui.toolsPlate.gameObject, "tool" + i).AddComponent<BaseTool>();
        var btns = Scene("/Canvas/public_btn_list");
        Child(btns, "btn_sound").AddComponent<Toggle>();
        Child(btns, "btn_shop");
        Child(btns, "btn_home");
        Child(btns, "btn_photo");
        ui.publicBtnListController = btns.AddComponent<PublicBtnListController>();
        var npc = Scene("/GameLayer/npc");
        npc.AddComponent<SkeletonAnimation>();
        ui.spaNpc = npc.AddComponent<SpaNpc>();
        ui.characterEffect = Scene("/GameLayer/character").AddComponent<UIEffect>();
        root.SetActive(true);
        Host.Step();
    }

    static bool Playing(string path)
    {
        // True when any AudioSource on the AudioManager is playing the clip that Resources.Load
        // returns for the path, compared by reference.
        return Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip == Resources.Load<AudioClip>(path));
    }

    /// <summary>Finishes every tool once the book has closed by itself.</summary>
    void FinishAll()
    {
        // 8.5 s is past the automatic close: the self-close test finds the book still open at 7.9
        // s and gone by 8.4 s.
        RunUntil(() => Time.time > 8.5f);
        foreach (var tool in ui.toolsPlate.GetComponentsInChildren<BaseTool>()) tool.finishTool();
    }

    /// <summary>Finishes every tool, closes the photo and waits until the star view takes taps.</summary>
    StarView Complete()
    {
        FinishAll();
        RunUntil(() => Object.FindObjectOfType<LevelPhoto>() != null);
        // A second lets the photo finish appearing; the photo test finds its image at full alpha
        // by then.
        Host.Run(1f);
        Tap("/Canvas/LevelPhoto(Clone)/content/closeBtn", 1f);
        return Stars();
    }

    static StarView Stars()
    {
        RunUntil(() => Object.FindObjectOfType<StarView>() != null);
        // 3.5 s covers the star reveal; the no-star test shows that taps made during the reveal
        // are ignored.
        Host.Run(3.5f);
        return Object.FindObjectOfType<StarView>();
    }

    static bool[] Shown(StarView view)
    {
        // One flag per star, taken from the first three children of levelStars in order, e.g. one
        // earned star gives true, false, false.
        return Enumerable.Range(0, 3).Select(i => view.levelStars.GetChild(i).gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void BookOpensNarratesAndClosesByTapThenTheGameStarts()
    {
        RunUntil(() => Object.FindObjectOfType<LevelBook>() != null);
        var book = Object.FindObjectOfType<LevelBook>();
        Host.Step();
        // One step after the book appears, the EventSystem is already off and stays off for the
        // whole narration.
        Assert.False(events.enabled);
        RunUntil(() => Playing("Spa/hannah18"));
        Assert.Equal("story_1", book.skeletonAnimation.skeleton.FindSlot("story_1").Attachment.Name);
        // The close is sent as a MouseDown on the collider rather than a UI tap, because the
        // EventSystem is off at this point.
        Host.MouseDown(book.transform.Find("close").gameObject);
        RunUntil(() => book == null);
        Assert.True(events.enabled);
        // Closing the book early must also stop the narration clip.
        Assert.False(Playing("Spa/hannah18"));
        // The tools plate reaching x = 0 marks the start of play.
        RunUntil(() => ui.toolsPlate.transform.localPosition.x == 0);
        // The automatic close must not reach the book the player already closed.
        RunUntil(() => Time.time > 8.2f);
        Assert.False(Playing("UI/pop_up_close"));
    }

    [Fact]
    public void BookClosesByItselfAfterTheNarrationAndTheGameStarts()
    {
        // 7.9 s and then 0.5 s more place the self-close between 7.9 s and 8.4 s of play.
        Host.Run(7.9f);
        Assert.NotNull(Object.FindObjectOfType<LevelBook>());
        Host.Run(0.5f);
        Assert.Null(Object.FindObjectOfType<LevelBook>());
        Assert.True(events.enabled);
        RunUntil(() => ui.toolsPlate.transform.localPosition.x == 0);
    }

    [Fact]
    public void FinishingEveryToolCompletesTheLevelOnce()
    {
        FinishAll();
        // ToCompleteId stays 0 for 2.4 s after the last tool, then turns to the level id 2,
        // followed by the magicfinish and heart clips and the finish particles.
        Host.Run(2.4f);
        Assert.Equal(0, GameData.Instance.ToCompleteId);
        RunUntil(() => GameData.Instance.ToCompleteId == 2, 0.2f);
        RunUntil(() => Playing("UI/magicfinish") && Playing("UI/heart"), 1.1f);
        Assert.NotNull(GameObject.Find("/Canvas/particles_finishlevel"));
        // Finishing every tool a second time must not open a second photo, so exactly one
        // LevelPhoto exists under the canvas.
        FinishAll();
        Host.Run(3f);
        Assert.Single(GameObject.Find("/Canvas").GetComponentsInChildren<LevelPhoto>());
    }

    [Fact]
    public void ToolsAreCountedByDistinctNameAndACompletedLevelIsNotRecordedAgain()
    {
        // Level 2 is saved as complete beforehand, so finishing it again must leave ToCompleteId
        // at 0.
        GameData.Instance.completeLevel(2, 1);
        var tools = ui.toolsPlate.GetComponentsInChildren<BaseTool>();
        // Four distinct tools plus a repeat of the first one make five calls but only four names,
        // so no photo appears until the fifth tool is finished.
        for (int i = 0; i < 4; i++) tools[i].finishTool();
        tools[0].finishTool();
        Host.Run(3f);
        Assert.Null(Object.FindObjectOfType<LevelPhoto>());
        tools[4].finishTool();
        RunUntil(() => Object.FindObjectOfType<LevelPhoto>() != null);
        Assert.Equal(0, GameData.Instance.ToCompleteId);
    }

    [Fact]
    public void LevelPhotoShowsTheLevelPictureAndClosesToTheStarView()
    {
        FinishAll();
        RunUntil(() => Object.FindObjectOfType<LevelPhoto>() != null);
        var photo = Object.FindObjectOfType<LevelPhoto>();
        Host.Run(1f);
        Assert.Equal(1f, photo.photoImage.color.a);
        // The picture follows the level id: level 2 shows phone_2.
        Assert.Equal("phone_2", photo.photoImage.sprite.texture.name);
        Tap("/Canvas/LevelPhoto(Clone)/content/closeBtn", 1f);
        // Unity's overloaded equality makes a destroyed object compare equal to null.
        Assert.True(photo == null);
        Assert.NotNull(Stars());
    }

    [Fact]
    public void OnAndroidSavingThePhotoWritesItToTheAlbumAndClosesToTheStarView()
    {
        // On Android the picture to save is a PNG file under streamingAssets/Map, so the test
        // writes a 48 by 32 image there first.
        Host.Platform = RuntimePlatform.Android;
        var picture = Path.Combine(Application.streamingAssetsPath, "Map", "phone_2.png");
        Directory.CreateDirectory(Path.GetDirectoryName(picture));
        File.WriteAllBytes(picture, new Texture2D(48, 32).EncodeToPNG());
        var album = Path.Combine(Application.persistentDataPath, "Album");
        // The files already in the album are noted so that the single new file can be picked out.
        var before = Directory.Exists(album) ? Directory.GetFiles(album) : new string[0];
        FinishAll();
        RunUntil(() => Object.FindObjectOfType<LevelPhoto>() != null);
        Host.Run(1f);
        // The source file is deleted before the save tap, so a 48 by 32 result shows the image was
        // already read when the photo opened.
        File.Delete(picture);
        Tap("/Canvas/LevelPhoto(Clone)/content/downLoadBtn", 1f);
        var saved = Assert.Single(Directory.GetFiles(album).Except(before));
        var png = new WWW(saved).texture;
        // The saved file is removed before the size assertion, so a failing check does not leave
        // it in the album.
        File.Delete(saved);
        Assert.Equal((48, 32), (png.width, png.height));
        Assert.Null(Object.FindObjectOfType<LevelPhoto>());
        Assert.NotNull(Stars());
    }

    [Fact]
    public void StarViewShowsTheEarnedStarsAndReplayResetsEveryTool()
    {
        var view = Complete();
        Assert.Equal("Level 2", view.levelTxt.text);
        // Finishing all five tools earns all three stars.
        Assert.Equal(new[] { true, true, true }, Shown(view));
        Tap("/Canvas/starView(Clone)/content/replayBtn", 1f);
        // Replay must reset every tool's toolFinished flag and remove the finish particles, and
        // the level can then be completed again.
        Assert.All(ui.toolsPlate.GetComponentsInChildren<BaseTool>(), t => Assert.False(t.toolFinished));
        Assert.Null(GameObject.Find("/Canvas/particles_finishlevel"));
        Assert.NotNull(Complete());
    }

    [Fact]
    public void StarViewHomeGoesBackToTheMap()
    {
        Complete();
        Tap("/Canvas/starView(Clone)/content/homeBtn", 1f);
        RunUntil(() => Host.SceneName == "MapPage");
        // Going home after a single completion must not open the rate-us pop-up.
        Assert.Null(Object.FindObjectOfType<RateUS>());
    }

    [Fact]
    public void RateUsShowsOnTheThirdCompletionEvenWhenReplaysWentPastIt()
    {
        // Completions one to three each end with replay and the fourth ends with home; the rate-us
        // pop-up still opens, although the third completion was left through replay.
        for (int i = 0; i < 3; i++)
        {
            Complete();
            Tap("/Canvas/starView(Clone)/content/replayBtn", 1f);
        }
        Complete();
        Tap("/Canvas/starView(Clone)/content/homeBtn", 1f);
        RunUntil(() => Object.FindObjectOfType<RateUS>() != null);
        Host.Run(1f);
        Tap("/Canvas/list_rateUS(Clone)/content/btn_cancel", 1f);
        RunUntil(() => Host.SceneName == "MapPage");
    }

    [Fact]
    public void StarViewNextOpensTheNextLevelFromTheMap()
    {
        Complete();
        Tap("/Canvas/starView(Clone)/content/nextBtn", 1f);
        RunUntil(() => Host.SceneName == "MapPage");
        // The map's private static M_GO_LEVEL is read by reflection; Next from level 2 sets it to
        // 3.
        Assert.Equal(3, typeof(MapUIController).GetField("M_GO_LEVEL", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));
    }

    [Fact]
    public void LeavingEarlyAfterYesShowsTheStarViewWithoutCompletingAndNoDoesNothing()
    {
        // 9 s is past the book, so the home button is live.
        Host.Run(9f);
        Tap("/Canvas/public_btn_list/btn_home", 1f);
        Host.Run(1f);
        // Declining with btn_close keeps the player in the level with no star view; then one tool
        // is finished so that leaving after yes shows one star without marking the level for
        // completion.
        Tap("/Canvas/ConfirmPopUp(Clone)/Content/btn_close", 1f);
        Host.Run(1f);
        Assert.Null(Object.FindObjectOfType<StarView>());
        ui.getTool("tool1").finishTool();
        Tap("/Canvas/public_btn_list/btn_home", 1f);
        Host.Run(1f);
        Tap("/Canvas/ConfirmPopUp(Clone)/Content/btn_yes", 1f);
        var view = Stars();
        Assert.Equal(new[] { true, false, false }, Shown(view));
        Assert.Equal(0, GameData.Instance.ToCompleteId);
    }

    [Fact]
    public void WithNoStarsOnlyTheDeadNoNextButtonShowsAndTapsDuringTheRevealAreIgnored()
    {
        Host.Run(9f);
        Tap("/Canvas/public_btn_list/btn_home", 1f);
        Host.Run(1f);
        Tap("/Canvas/ConfirmPopUp(Clone)/Content/btn_yes", 1f);
        RunUntil(() => Object.FindObjectOfType<StarView>() != null);
        // This home tap lands during the star reveal and must not start loading a scene, so no
        // SceneLoading2 exists at the end.
        Tap("/Canvas/starView(Clone)/content/homeBtn", 1f);
        Host.Run(3f);
        // With no stars only noNextBtn is shown, and tapping it leaves the star view open.
        Tap("/Canvas/starView(Clone)/content/noNextBtn", 1f);
        Host.Run(3f);
        Assert.Null(GameObject.Find("/Canvas/starView(Clone)/content/nextBtn"));
        Assert.NotNull(Object.FindObjectOfType<StarView>());
        Assert.Null(Object.FindObjectOfType<SceneLoading2>());
    }

    [Fact]
    public void BannerAdPausesTimeUntilItIsRemoved()
    {
        // One step first, then a shown banner sets timeScale to 0 and removing it restores 1.
        Host.Step();
        PluginManager.Instance.TestShowAd(AdType.Banner);
        Assert.Equal(0f, Time.timeScale);
        PluginManager.Instance.TestCloseAd(AdType.Banner);
        Assert.Equal(1f, Time.timeScale);
    }
}
