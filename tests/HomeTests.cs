/*
 * Exercises the home page: the timed intro, the play, shop, rate-us, privacy and reset buttons,
 * the back key's quit prompt, ad pauses and the scene loader. Home builds the HomePage scene by
 * hand, registers the pop-up prefabs the buttons open, and activates the page last so its
 * controllers start with every field set. Tests drive it with taps, key presses and runs of
 * frames. Shown waits for a pop-up, Answer taps the confirm pop-up's buttons, and Printed captures
 * console output to check what the game logged or opened.
 */
using System;
using System.IO;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HomeTests : GameTest
{
    /// <summary>The HomePage scene with its pop-up prefabs; waits for the play button unless told not to.</summary>
    static HomeUIController Home(bool wait = true)
    {
        AddLoader();
        AddConfirm();
        AddShop();
        Popup<RateUS>("list_rateUS", "content/btn_cancel", "content/btn_close", "content/btn_ok");
        foreach (var name in new[] { "btn_shop", "btn_rateus", "btn_privacy", "btn_reset" }) Scene("/Canvas/" + name);
        var page = Scene("/HomePage");
        // The page stays inactive while components and fields are added, so their start-up code
        // runs only on activation below, with logo, girl and play button already assigned.
        page.SetActive(false);
        var home = page.AddComponent<HomeUIController>();
        home.logo = Scene("/Canvas/logo").AddComponent<SkeletonGraphic>();
        home.logo.startingAnimation = "animation";
        home.girl = Scene("/girl").AddComponent<SkeletonAnimation>();
        home.girl.AnimationName = "animation2";
        home.playBtn = Scene("/Canvas/btn_play");
        page.AddComponent<HomePageManager>();
        page.SetActive(true);
        Host.Step();
        // The play button appears only when the intro ends, so most tests wait for it; passing
        // false lets a test act during the intro.
        if (wait) RunUntil(() => home.playBtn.activeSelf);
        return home;
    }

    static T Shown<T>() where T : Component
    {
        // A pop-up appears only after the game's own delay, so this polls for it and then allows
        // one more second for its opening effect to finish.
        RunUntil(() => Object.FindObjectOfType<T>() != null);
        Host.Run(1f);
        return Object.FindObjectOfType<T>();
    }

    /// <summary>What the engine and the SDK print while the action runs.</summary>
    static string Printed(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        // Output is redirected only while the action runs and restored in finally, so a failing
        // assertion inside still leaves later tests printing to the real console.
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>Taps a button of the open confirm pop-up and waits until it is gone.</summary>
    static void Answer(params string[] buttons)
    {
        var popup = Shown<ConfirmPopUpController>();
        foreach (var b in buttons) Host.Click(popup.transform.Find("Content/" + b).gameObject);
        // The comparison with null uses Unity's overloaded equality, which becomes true once the
        // pop-up object is destroyed, so this waits for it to close.
        RunUntil(() => popup == null);
    }

    [Fact]
    public void IntroShowsPlayButtonAfterSevenSecondsAndIgnoresEarlierClicks()
    {
        var home = Home(false);
        Host.Run(2f);
        Tap("/Canvas/btn_shop");
        Assert.False(home.playBtn.activeSelf);
        RunUntil(() => home.playBtn.activeSelf);
        // The intro lasts about seven seconds of game time; the shop tap made at two seconds must
        // still not open the shop three seconds after the intro ends.
        Assert.InRange(Time.time, 6.9f, 7.1f);
        Host.Run(3f);
        Assert.Null(Object.FindObjectOfType<ShopController>());
        Assert.Equal("animation2", home.logo.AnimationState.GetCurrent(0).Animation.name);
        Assert.Equal("animation3", home.girl.state.GetCurrent(0).Animation.name);
    }

    [Fact]
    public void PlayGoesToTheStoryOnceAndHomeNoLongerPausesForAds()
    {
        int loads = 0;
        Host.AddScene("StoryPage", () => loads++);
        Home();
        Tap("/Canvas/btn_play");
        // The second tap arrives while the first scene change is under way; the load counter below
        // proves only one load happened.
        Tap("/Canvas/btn_play");
        RunUntil(() => Host.SceneName == "StoryPage" && Object.FindObjectOfType<SceneLoading2>() == null);
        Host.Run(5f);
        Assert.Equal(1, loads);
        Assert.Equal(EventHelper.ScreenName_Story, ModuleManager.Instance.LastModule);
        // Once the story scene has loaded, an interstitial must no longer pause time, unlike on
        // the home page.
        PluginManager.Instance.TestShowAd(AdType.InterstitalAds);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ShopAndRateUsOpenTheirPopUps()
    {
        Home();
        Tap("/Canvas/btn_shop");
        Assert.Equal("Canvas", Shown<ShopController>().transform.parent.name);
        Tap("/Canvas/btn_rateus");
        Assert.Equal("Canvas", Shown<RateUS>().transform.parent.name);
    }

    [Fact]
    public void PrivacyOpensThePolicyAddress()
    {
        Home();
        Assert.Contains("OpenURL: http://www.studio.example/privacy-policy/", Printed(() => Tap("/Canvas/btn_privacy")));
    }

    /// <summary>
    /// Completes levels 1 to 5, makes 4 the highest available level and seats the character at 3,
    /// so a reset has something to clear and a cancelled one something to keep.
    /// </summary>
    static void Progress()
    {
        for (int i = 1; i < 6; i++) GameData.Instance.completeLevel(i, 1);
        GameData.Instance.setMaxAvailableId(4);
        GameData.Instance.setCharacterPosition(3);
    }

    [Fact]
    public void ResetYesClearsProgressAndSavesIt()
    {
        Progress();
        Home();
        Tap("/Canvas/btn_reset");
        Answer("btn_yes");
        // Reloading from storage proves the reset was saved, not only changed in memory.
        LoadSaves();
        for (int i = 1; i < 6; i++) Assert.False(GameData.Instance.isLevelComplete(i));
        // After the reset only level 1 is unlocked and the character sits at level 1.
        Assert.False(UnlockManager.instance.isLevelLocked(1));
        Assert.True(UnlockManager.instance.isLevelLocked(2));
        Assert.Equal(1, GameData.Instance.CharacterSitLevelId);
    }

    [Fact]
    public void ResetClosedChangesNothingEvenIfYesIsTappedWhileClosing()
    {
        Progress();
        Home();
        Tap("/Canvas/btn_reset");
        // Yes is tapped in the same frame, just after close; the reset must not run while the
        // pop-up is closing.
        Answer("btn_close", "btn_yes");
        Assert.True(GameData.Instance.isLevelComplete(5));
        Assert.Equal(4, GameData.Instance.MaxAvailableId);
        Assert.Equal(3, GameData.Instance.CharacterSitLevelId);
    }

    [Fact]
    public void BackKeyAsksOnceAndYesQuits()
    {
        Home();
        Host.Key(KeyCode.Escape);
        // A second back press while the prompt opens must not stack another confirm pop-up, as the
        // single-child check below shows.
        Host.Key(KeyCode.Escape);
        Assert.Equal("Are you sure you want to quit this game?", Shown<ConfirmPopUpController>().txtInfo.text);
        Assert.Single(GameObject.Find("/Canvas").GetComponentsInChildren<ConfirmPopUpController>());
        Answer("btn_yes");
        Assert.True(Host.Quitting);
    }

    [Fact]
    public void BackKeyNoKeepsPlayingAndCanAskAgain()
    {
        Home();
        Host.Key(KeyCode.Escape);
        Answer("btn_close");
        Assert.False(Host.Quitting);
        Host.Key(KeyCode.Escape);
        Answer("btn_yes");
        Assert.True(Host.Quitting);
    }

    [Fact]
    public void InterstitialAdPausesTimeUntilRemoved()
    {
        Home();
        // On the home page a reward ad leaves time running; only the interstitial pauses it, and
        // only until it closes.
        PluginManager.Instance.TestShowAd(AdType.RewardAds);
        Assert.Equal(1f, Time.timeScale);
        PluginManager.Instance.TestShowAd(AdType.InterstitalAds);
        Assert.Equal(0f, Time.timeScale);
        PluginManager.Instance.TestCloseAd(AdType.InterstitalAds);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SceneChangeShowsTipsLoadsRemovesLoaderAndReportsOnce()
    {
        Host.AddScene("MapPage", () => Scene("/MapManager").AddComponent<MapManager>());
        AddLoader();
        MySceneManager.Instance.replaceSceneNoAds("MapPage");
        // The null-conditional skips frames before the loader exists; alpha 1 means the tips
        // screen is fully shown, while the scene itself has not loaded yet.
        RunUntil(() => Object.FindObjectOfType<SceneLoading2>()?.group.alpha == 1f);
        Assert.True(Object.FindObjectOfType<SceneLoading2>().loadingContent.gameObject.activeSelf);
        Assert.Null(Host.SceneName);
        // Output is captured only from here until the loader is gone, so exactly one analytics
        // line in it shows the screen was reported once.
        var printed = Printed(() => RunUntil(() => Host.SceneName == "MapPage" && Object.FindObjectOfType<SceneLoading2>() == null));
        Assert.Equal(EventHelper.ScreenName_Map, ModuleManager.Instance.LastModule);
        Assert.Single(printed.Split('\n'), l => l.StartsWith("[Analytics]"));
    }

    [Fact]
    public void PurchaseInProgressDropsTheSceneChange()
    {
        Host.AddScene("MapPage", () => { });
        AddLoader();
        // The purchase is started and left unfinished, so the scene change asked for next must be
        // dropped: no loader, no scene and no report.
        PluginManager.Instance.BuyProduct(AppConfigs.Iapid_Full, (id, paid) => { });
        MySceneManager.Instance.replaceSceneNoAds("MapPage");
        Host.Run(5f);
        Assert.Null(Object.FindObjectOfType<SceneLoading2>());
        Assert.Null(Host.SceneName);
        Assert.Null(ModuleManager.Instance.LastModule);
    }
}
