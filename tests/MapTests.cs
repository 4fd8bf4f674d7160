/*
 * Exercises the map page: which level buttons show as locked, where the character sits, the flying
 * photo card, walking to a level and loading it, the mini shop and shop purchases, reward videos,
 * the album, the story, home and sound buttons, and a tapped decoration. BuildMap writes the saves
 * first, then adds the prefabs and canvas buttons, and activates the Map object last, so
 * MapManager and MapUIController start with every field set. Level n sits at x = 2(n − 1), one
 * unit above its key point, so character positions can be checked as plain vectors. Checks made
 * after LoadSaves cover what must be kept in the saves.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>The map page after these saves: five level buttons on a row of key points, the album,
    /// story and public buttons, and the prefabs the page opens.</summary>
    static MapUIController BuildMap(int maxAvailableId = 1, int sitLevelId = 1, params BasePageManager.Asset[] preload)
    {
        // The saves come first because the locks and the character's seat are read from them when
        // the map starts; e.g. BuildMap(2, 2) shows levels 1 and 2 open and seats the character at
        // (2, 0, 0).
        GameData.Instance.setMaxAvailableId(maxAvailableId);
        GameData.Instance.setCharacterPosition(sitLevelId);
        AddLoader();
        var card = Prefab("photoCard");
        card.AddComponent<Image>();
        card.AddComponent<PhotoCard>();
        AddMiniShop();
        AddShop();
        AddConfirm();
        Scene("/Canvas/Photo");
        Scene("/Canvas/Story");
        var list = Scene("/Canvas/public_btn_list");
        list.AddComponent<UIButton>();
        Child(list, "btn_sound").AddComponent<Toggle>();
        Child(list, "btn_shop");
        Child(list, "btn_home");
        Child(list, "btn_photo");

        var map = new GameObject("Map");
        // The map stays inactive until every reference is set, so its components' start-up code
        // sees complete fields.
        map.SetActive(false);
        map.AddComponent<MapManager>().preLoadTextures = preload;
        var ui = map.AddComponent<MapUIController>();
        ui.publicBtnListController = list.AddComponent<PublicBtnListController>();
        ui.levelBtns = Child(map, "levels").transform;
        ui.keyPointsTrans = Child(map, "points").transform;
        ui.characterIcon = Child(map, "character").AddComponent<CharacterIcon>();
        for (int i = 0; i < 5; i++)
        {
            // Point i sits at (2i, 0, 0) and level i + 1 one unit above it; keyPointIndex links
            // each level to its point, so the character's position equals the point of the level
            // it sits on.
            Child(map, "points/p" + i).transform.position = new Vector3(2 * i, 0, 0);
            var level = Child(map, "levels/level" + (i + 1));
            level.transform.position = new Vector3(2 * i, 1, 0);
            level.AddComponent<Image>();
            var info = level.AddComponent<LevelInfo>();
            info.levelId = i + 1;
            info.keyPointIndex = i;
            // The sprite names open and lock are the values Shown reports.
            info.lockSprite = Resources.Load<Sprite>("map/lock");
            info.unlockSprite = Resources.Load<Sprite>("map/open");
            info.bubble = Child(level, "bubble").transform;
            // The bubble stays hidden until a locked level farther away is tapped.
            info.bubble.gameObject.SetActive(false);
        }
        map.SetActive(true);
        Host.Step();
        return ui;
    }

    static GameObject Level(int id) { return GameObject.Find("/Map/levels/level" + id); }

    static string[] Shown() { return Enumerable.Range(1, 5).Select(id => Level(id).GetComponent<Image>().sprite.name).ToArray(); }

    static Vector3 Character() { return GameObject.Find("/Map/character").transform.position; }

    static GameObject InPopup<T>(string path) where T : Component
    {
        return Object.FindObjectOfType<T>().transform.Find(path).gameObject;
    }

    static void AddRewardAds()
    {
        var ads = Prefab("RewardAds");
        ads.AddComponent<RectTransform>();
        ads.AddComponent<RewardAds>();
    }

    [Fact]
    public void EnteringShowsLocksFromTheSavesSeatsTheCharacterAndPopsTheButtons()
    {
        // A loader copy exists before the map is built, and it must be destroyed within 2 s.
        var loading = Object.Instantiate(AddLoader().gameObject);
        // The two entries cover both kinds of preload: a sprite from Resources and a Texture2D
        // read from a path, cached in cacheSprite and cacheTexture2D under their paths.
        BuildMap(2, 2, new BasePageManager.Asset { path = "Map/bg", folder = BasePageManager.AssetPath.Resources },
            new BasePageManager.Asset { path = "Map/sky.png", type = BasePageManager.AssetType.Texture2D });
        Assert.Equal(new[] { "open", "open", "lock", "lock", "lock" }, Shown());
        Assert.Equal(new Vector3(2, 0, 0), Character());
        Host.Run(2f);
        Assert.True(loading == null);
        Assert.Equal("bg", BasePageManager.cacheSprite["Map/bg"].texture.name);
        Assert.Equal("sky", BasePageManager.cacheTexture2D["Map/sky.png"].name);
        Assert.Equal(Vector3.one, GameObject.Find("/Canvas/public_btn_list").transform.localScale);
    }

    [Fact]
    public void FinishedLevelCardFliesToTheAlbumAndTheCompletionIsSaved()
    {
        // A pending completion of level 2 brings the photoCard2 card onto the canvas between 1.9 s
        // and 2.1 s, saves the completion, and once the card is gone the album button ends up
        // unrotated.
        GameData.Instance.ToCompleteId = 2;
        BuildMap(2, 2);
        Host.Run(1.9f);
        Assert.Null(Object.FindObjectOfType<PhotoCard>());
        Host.Run(0.2f);
        var card = Object.FindObjectOfType<PhotoCard>();
        Assert.Equal("photoCard2", card.GetComponent<Image>().sprite.name);
        Assert.Equal("Canvas", card.transform.parent.name);
        LoadSaves();
        Assert.True(GameData.Instance.isLevelComplete(2));
        RunUntil(() => card == null);
        Host.Run(1f);
        Assert.Equal(Vector3.zero, GameObject.Find("/Canvas/Photo").transform.eulerAngles);
    }

    [Fact]
    public void NextWalksToTheLockedNextLevelAndOffersTheMiniShopClosingItFreesTheMap()
    {
        // GO_LEVEL(2) before the build asks for level 2, which the default saves (max 1) keep
        // locked, so the character walks to (2, 0, 0) and the mini shop opens instead of the
        // level.
        MapUIController.GO_LEVEL(2);
        BuildMap();
        RunUntil(() => Object.FindObjectOfType<MiniShopController>() != null);
        Assert.Equal(new Vector3(2, 0, 0), Character());
        Tap(InPopup<MiniShopController>("Content/btn_close"));
        Host.Run(1f);
        // Once the mini shop is closed, taps work again: level 1 loads and MaxAvailableId stays 1.
        Tap(Level(1));
        RunUntil(() => Host.SceneName == "Level1");
        Assert.Equal(1, GameData.Instance.MaxAvailableId);
    }

    [Fact]
    public void TapOnAnOpenLevelWalksThereSavesThePositionAndLoadsIt()
    {
        BuildMap(3);
        Tap(Level(3));
        // The tap effect is a 5clickLevel instance placed under the tapped level.
        Assert.NotNull(Level(3).transform.Find("5clickLevel(Clone)"));
        RunUntil(() => Host.SceneName == "Level3");
        Assert.Equal(3, GameData.Instance.CurrentLevelId);
        LoadSaves();
        Assert.Equal(3, GameData.Instance.CharacterSitLevelId);
        // LevelScreenNames is indexed from zero, so level 3 reports entry 2.
        RunUntil(() => ModuleManager.Instance.LastModule == EventHelper.LevelScreenNames[2]);
    }

    [Fact]
    public void RewardVideoInTheMiniShopOpensTheNextLevelAndGoesThere()
    {
        AddRewardAds();
        BuildMap();
        Tap(Level(2));
        // The ad is made ready before the getFree tap, and TestFinishRewardAd(false) finishes the
        // video unskipped, which unlocks level 2, seats the character there and loads it.
        PluginManager.Instance.TestAdReady = true;
        Tap(InPopup<MiniShopController>("Content/btn_getFree"));
        PluginManager.Instance.TestFinishRewardAd(false);
        RunUntil(() => Host.SceneName == "Level2");
        LoadSaves();
        Assert.Equal(2, GameData.Instance.MaxAvailableId);
        Assert.Equal(2, GameData.Instance.CharacterSitLevelId);
    }

    [Fact]
    public void FartherLockedLevelShowsItsBubbleOnceAndNothingElse()
    {
        BuildMap();
        // Level 3 is two steps past the only open level, so a tap shows its bubble instead of the
        // mini shop; a second tap leaves its scale at one, and it hides within 1.4 s with no scene
        // load.
        Tap(Level(3));
        var bubble = Level(3).transform.Find("bubble").gameObject;
        Assert.True(bubble.activeSelf);
        Tap(Level(3));
        Assert.Equal(Vector3.one, bubble.transform.localScale);
        Host.Run(1.4f);
        Assert.False(bubble.activeSelf);
        Assert.Null(Object.FindObjectOfType<MiniShopController>());
        Assert.Null(Host.SceneName);
    }

    [Fact]
    public void LevelsPurchaseInTheMiniShopOpensEveryLevelForGood()
    {
        BuildMap();
        Tap(Level(2));
        // The levels purchase unlocks through UnlockManager, not MaxAvailableId, which stays 1
        // while level 5 reports unlocked.
        PluginManager.Instance.TestPurchasePaid = true;
        Tap(InPopup<MiniShopController>("Content/btn_levels"));
        Assert.Equal(Enumerable.Repeat("open", 5), Shown());
        LoadSaves();
        Assert.Equal(1, GameData.Instance.MaxAvailableId);
        Assert.False(UnlockManager.instance.isLevelLocked(5));
    }

    [Fact]
    public void ShopButtonOpensTheShopWhereTheFullPackOpensTheLevels()
    {
        BuildMap();
        Tap(GameObject.Find("/Canvas/public_btn_list/btn_shop"));
        // The shop opens directly under the canvas.
        Assert.Equal("Canvas", Object.FindObjectOfType<ShopController>().transform.parent.name);
        PluginManager.Instance.TestPurchasePaid = true;
        Tap(InPopup<ShopController>("Content/btn_full"));
        Assert.Equal(Enumerable.Repeat("open", 5), Shown());
    }

    [Fact]
    public void AlbumShowsDoneAndNotDonePhotosAndCloses()
    {
        var pop = Prefab("PhotosPop", "content/closeBtn", "content/list", "content/proto");
        var photos = pop.AddComponent<PhotosPop>();
        photos.imageParent = pop.transform.Find("content/list").gameObject.AddComponent<RectTransform>();
        photos.imageProto = pop.transform.Find("content/proto").gameObject.AddComponent<RectTransform>();
        photos.imageProto.gameObject.AddComponent<Image>();
        photos.imageProto.gameObject.SetActive(false);
        // Only level 2 is saved as complete, so it alone shows phone_2 and the other four show
        // names ending in a.
        GameData.Instance.completeLevel(2, 1);
        var ui = BuildMap();
        Tap(GameObject.Find("/Canvas/Photo"));
        var shown = Object.FindObjectOfType<PhotosPop>();
        // The album is placed under the map's UI object, not under the canvas.
        Assert.Same(ui.transform, shown.transform.parent);
        var names = shown.imageParent.GetComponentsInChildren<Image>().Select(i => i.sprite.texture.name);
        Assert.Equal(new[] { "phone_1a", "phone_2", "phone_3a", "phone_4a", "phone_5a" }, names);
        Tap(shown.transform.Find("content/closeBtn").gameObject);
        Host.Run(0.5f);
        Assert.True(shown == null);
    }

    [Fact]
    public void StoryButtonReplaysTheStory()
    {
        BuildMap();
        Tap(GameObject.Find("/Canvas/Story"));
        RunUntil(() => Host.SceneName == "StoryPage");
    }

    [Fact]
    public void HomeButtonGoesHomeAfterConfirming()
    {
        BuildMap();
        Tap(GameObject.Find("/Canvas/public_btn_list/btn_home"));
        Host.Run(1f);
        Tap(InPopup<ConfirmPopUpController>("Content/btn_yes"));
        RunUntil(() => Host.SceneName == "HomePage");
    }

    [Fact]
    public void SoundButtonMutesAndUnmutesAndSavesIt()
    {
        BuildMap();
        var sound = GameObject.Find("/Canvas/public_btn_list/btn_sound");
        Tap(sound);
        Host.Run(0.5f);
        // Half a second after the first tap the volume is 0 and the saved setting is off; after
        // the second tap the volume is already 1 and on is saved.
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(GameData.Instance.AudioOn);
        Tap(sound);
        Assert.Equal(1f, AudioListener.volume);
        LoadSaves();
        Assert.True(GameData.Instance.AudioOn);
    }

    [Fact]
    public void TappedDecorationPlaysItsClickOnceThenLoopsDefault()
    {
        var deco = new GameObject("tree");
        deco.AddComponent<BoxCollider2D>();
        var skeleton = deco.AddComponent<SkeletonAnimation>();
        deco.AddComponent<MapAnimation>();
        Host.Step();
        Host.MouseDown(deco);
        // The click animation starts on track 0 at once, and within a second the track has moved
        // to a looping default.
        Assert.Equal("click", skeleton.state.GetCurrent(0).Animation.Name);
        Host.Run(1f);
        Assert.Equal("default", skeleton.state.GetCurrent(0).Animation.Name);
        Assert.True(skeleton.state.GetCurrent(0).Loop);
    }

    [Fact]
    public void TapsAreIgnoredWhileTheCardFliesAndWhileWalking()
    {
        // A pending completion of level 1 makes the card fly; the level 2 tap during the flight is
        // ignored, so the character is still at the origin after 3.5 s.
        GameData.Instance.ToCompleteId = 1;
        BuildMap(2);
        Tap(Level(2));
        Host.Run(3.5f);
        Assert.Equal(new Vector3(0, 0, 0), Character());
        // During the walk to level 2 the level 1 tap is ignored, so Level2 is the scene that
        // loads.
        Tap(Level(2));
        Tap(Level(1));
        RunUntil(() => Host.SceneName != null);
        Assert.Equal("Level2", Host.SceneName);
    }

    [Fact]
    public void SkippedRewardVideoOrDeclinedHomeLeaveTheMapAsItWas()
    {
        AddRewardAds();
        BuildMap();
        Tap(Level(2));
        PluginManager.Instance.TestAdReady = true;
        Tap(InPopup<MiniShopController>("Content/btn_getFree"));
        // Passing true finishes the video as skipped, so nothing unlocks; home is then declined,
        // and 6 s later no scene has loaded, level 2 still shows lock and the saved max stays 1.
        PluginManager.Instance.TestFinishRewardAd(true);
        Host.Run(1f);
        Tap(GameObject.Find("/Canvas/public_btn_list/btn_home"));
        Host.Run(1f);
        Tap(InPopup<ConfirmPopUpController>("Content/btn_close"));
        Host.Run(6f);
        Assert.Null(Host.SceneName);
        Assert.Equal("lock", Shown()[1]);
        LoadSaves();
        Assert.Equal(1, GameData.Instance.MaxAvailableId);
    }

    [Fact]
    public void QuickSecondSoundTapCancelsThePendingMute()
    {
        BuildMap();
        var sound = GameObject.Find("/Canvas/public_btn_list/btn_sound");
        // A plain click, then a second tap 0.35 s later, before the mute lands, cancels the
        // pending mute.
        Host.Click(sound);
        Host.Run(0.35f);
        Tap(sound);
        Host.Run(1f);
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(GameData.Instance.AudioOn);
    }
}
