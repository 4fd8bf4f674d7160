/*
 * Drives the main shop, the mini-shop and the unlock-by-video view through their buttons, with
 * PluginManager's test switches standing in for the store and the ad network. Every pack's unlock
 * event is recorded in order in Heard, so tests can check exactly which packs were announced. Tap
 * clicks a child by path and then runs the game clock so the view's animations and callbacks
 * finish before the asserts. The Open and Place helpers build a view under the scene's Canvas and
 * step a frame so its start-up code has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The shop, the mini-shop and unlock by video.</summary>
public class ShopTests : GameTest
{
    /// <summary>
    /// Alert texts the game is expected to show. They are internal so other test classes can
    /// compare against them.
    /// </summary>
    internal const string OfflineText = "Please check your internet & try again later.";
    internal const string OwnedText = "You have already purchased this package!";
    /// <summary>
    /// Static because the listeners that fill it are added once per class; the instance constructor
    /// empties it before each test.
    /// </summary>
    static readonly List<string> Heard = new List<string>();

    /// <summary>
    /// Adds one listener per pack event a single time, so the listeners do not pile up for each new
    /// test instance. Each listener adds its pack name to Heard.
    /// </summary>
    static ShopTests()
    {
        foreach (var pack in new[] { "full", "tools", "levels", "ads" })
            Messenger.AddListener("event_unlock_" + pack, () => Heard.Add(pack));
    }

    public ShopTests()
    {
        Heard.Clear();
    }

    /// <summary>
    /// Maps a pack name to its store product id. Any name other than full, tools or levels maps to
    /// the ads id.
    /// </summary>
    static string IapId(string pack)
    {
        return pack == "full" ? AppConfigs.Iapid_Full : pack == "tools" ? AppConfigs.Iapid_Tools
            : pack == "levels" ? AppConfigs.Iapid_Levels : AppConfigs.Iapid_Ads;
    }

    /// <summary>
    /// Finds the child at path under root, clicks it and runs the given seconds. A wrong path makes
    /// transform.Find return null and throws.
    /// </summary>
    internal static void Tap(GameObject root, string path, float seconds = 1f)
    {
        Host.Click(root.transform.Find(path).gameObject);
        Host.Run(seconds);
    }

    static GameObject OpenShop()
    {
        // The shop must be registered before ShowShop can create it under the Canvas.
        AddShop();
        ShopController.ShowShop(Scene("/Canvas").transform);
        Host.Step();
        return Object.FindObjectOfType<ShopController>().gameObject;
    }

    static MiniShopController OpenMiniShop(MiniShopController.ShopType type)
    {
        AddMiniShop();
        var mini = MiniShopController.ShowMiniShop(Scene("/Canvas").transform, type);
        Host.Step();
        return mini;
    }

    [Theory]
    [InlineData("full", true)]
    [InlineData("tools", false)]
    [InlineData("levels", false)]
    [InlineData("ads", true)]
    public void ShopPackIsUnpaidByDefaultAndAPaidOneIsSavedAnnouncedAndRemovesAdsIfFullOrNoAds(string pack, bool removesAds)
    {
        var shop = OpenShop();
        Tap(shop, "Content/btn_" + pack);
        // The first tap happens before TestPurchasePaid is set, so the purchase is not paid:
        // nothing is saved and no event fires.
        Assert.Equal(0, PlayerPrefs.GetInt(IapId(pack), 0));
        Assert.Empty(Heard);

        // Once paid, the pack is saved as 1 and announced. Only the full and no-ads packs remove
        // ads, and only the full and levels packs open level 6.
        PluginManager.Instance.TestPurchasePaid = true;
        Tap(shop, "Content/btn_" + pack);
        Assert.Equal(1, PlayerPrefs.GetInt(IapId(pack), 0));
        Assert.Equal(new[] { pack }, Heard);
        Assert.Equal(removesAds, PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Equal(pack == "full" || pack == "levels", !UnlockManager.instance.isLevelLocked(6));
    }

    [Fact]
    public void OwnedPacksOnlyGiveTheAlreadyPurchasedAlert()
    {
        var shop = OpenShop();
        PluginManager.Instance.TestPurchasePaid = true;
        UnlockManager.instance.isToolsUnlocked = true;
        UnlockManager.instance.isLevelsUnlocked = true;
        // With tools, levels and ads all owned, the full pack counts as owned and only the
        // already-purchased alert appears.
        UnlockManager.instance.isAdsUnlocked = true;
        Tap(shop, "Content/btn_full");
        Assert.Equal(OwnedText, PluginManager.Instance.internalSDk.lastAlert);

        UnlockManager.instance.isToolsUnlocked = false;
        UnlockManager.instance.isLevelsUnlocked = false;
        UnlockManager.instance.isAdsUnlocked = false;
        // Owning the full pack makes each single pack count as owned. No id reaches the store's
        // owned list and no event fires.
        UnlockManager.instance.isFullUnlocked = true;
        foreach (var pack in new[] { "tools", "levels", "ads" })
            Tap(shop, "Content/btn_" + pack);
        Assert.Empty(PluginManager.Instance.TestOwnedIds);
        Assert.Empty(Heard);
    }

    [Fact]
    public void ShopRestoreUnlocksWhatTheStoreAccountOwns()
    {
        var shop = OpenShop();
        // The store account owns tools and ads. Restore unlocks exactly those, announces them in
        // that order and removes ads because ads was among them.
        PluginManager.Instance.TestOwnedIds.Add(AppConfigs.Iapid_Tools);
        PluginManager.Instance.TestOwnedIds.Add(AppConfigs.Iapid_Ads);
        Tap(shop, "Content/btn_restore");
        Assert.True(UnlockManager.instance.isToolsUnlocked && UnlockManager.instance.isAdsUnlocked);
        Assert.False(UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isLevelsUnlocked);
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Equal(new[] { "tools", "ads" }, Heard);
    }

    [Fact]
    public void ShopShowsItsButtonsAfterHalfASecondAndCloses()
    {
        var shop = OpenShop();
        // The content starts at scale zero and is fully grown after a second, with one view
        // counted by PopUpManager.
        Assert.Equal(Vector3.zero, shop.transform.Find("Content").localScale);
        Host.Run(1f);
        Assert.Equal(Vector3.one, shop.transform.Find("Content").localScale);
        Assert.Equal(1, PopUpManager.Instance.getViewCount());
        Tap(shop, "Content/btn_close");
        // The comparison uses Unity's overloaded ==, which is true once the object has been
        // destroyed.
        Assert.True(shop == null);
        Assert.Equal(0, PopUpManager.Instance.getViewCount());
    }

    [Theory]
    [InlineData(MiniShopController.ShopType.Tools, "tools", "levels")]
    [InlineData(MiniShopController.ShopType.Levels, "levels", "tools")]
    public void MiniShopSellsOnlyItsOwnPackAndTheFullPack(MiniShopController.ShopType type, string own, string other)
    {
        var mini = OpenMiniShop(type).gameObject;
        // The mini-shop hides the other pack's button.
        Assert.False(mini.transform.Find("Content/btn_" + other).gameObject.activeSelf);
        PluginManager.Instance.TestPurchasePaid = true;
        Tap(mini, "Content/btn_" + own);
        // The second tap on the same pack gets the already-purchased alert instead of a second
        // purchase. Buying the full pack afterwards still goes through and removes ads.
        Tap(mini, "Content/btn_" + own);
        Assert.Equal(OwnedText, PluginManager.Instance.internalSDk.lastAlert);
        Tap(mini, "Content/btn_full");
        Assert.Equal(1, PlayerPrefs.GetInt(IapId(own), 0));
        Assert.Equal(1, PlayerPrefs.GetInt(IapId("full"), 0));
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Equal(new[] { own, "full" }, Heard);
    }

    [Fact]
    public void MiniShopMainShopButtonClosesItAndOpensTheShop()
    {
        // The shop is registered first so that the mainShop button has a shop to open.
        AddShop();
        var mini = OpenMiniShop(MiniShopController.ShopType.Tools);
        Tap(mini.gameObject, "Content/btn_mainShop");
        Assert.True(mini == null);
        Assert.Equal(Scene("/Canvas").transform, Object.FindObjectOfType<ShopController>().transform.parent);
    }

    [Fact]
    public void MiniShopGetFreeRewardsAFinishedVideoAndCloses()
    {
        var mini = OpenMiniShop(MiniShopController.ShopType.Levels);
        int rewards = 0;
        mini.OnGetFree += () => rewards++;
        // With an ad ready, the tap pauses the game by setting timeScale to 0 while the video
        // plays.
        PluginManager.Instance.TestAdReady = true;
        Tap(mini.gameObject, "Content/btn_getFree");
        Assert.Equal(0f, Time.timeScale);
        // A finished video that was not skipped rewards once, closes the mini-shop and the
        // RewardAds view, and restores the time scale and the audio volume.
        Assert.True(PluginManager.Instance.TestFinishRewardAd(false));
        Host.Run(1f);
        Assert.Equal(1, rewards);
        Assert.True(mini == null && Object.FindObjectOfType<RewardAds>() == null);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, AudioManager.Instance.volume);
    }

    [Fact]
    public void MiniShopGetFreeOfflineWithoutAdOrSkippedGivesNothing()
    {
        var mini = OpenMiniShop(MiniShopController.ShopType.Tools);
        int rewards = 0;
        mini.OnGetFree += () => rewards++;
        // Offline, only the offline alert appears and no video view opens.
        PluginManager.netAvailable = false;
        Tap(mini.gameObject, "Content/btn_getFree");
        Assert.Equal(OfflineText, Object.FindObjectOfType<AlertPopUp>().txtInfo.text);
        Assert.Null(Object.FindObjectOfType<RewardAds>());

        PluginManager.netAvailable = true;
        // Online with no ad ready, nothing opens and the mini-shop stays.
        Tap(mini.gameObject, "Content/btn_getFree");
        Assert.Null(Object.FindObjectOfType<RewardAds>());
        Assert.True(mini != null);

        PluginManager.Instance.TestAdReady = true;
        Tap(mini.gameObject, "Content/btn_getFree");
        // A skipped video gives no reward, but the mini-shop still closes.
        PluginManager.Instance.TestFinishRewardAd(true);
        Host.Run(1f);
        Assert.Equal(0, rewards);
        Assert.True(mini == null);
    }

    [Fact]
    public void MiniShopCloseButtonClosesIt()
    {
        var mini = OpenMiniShop(MiniShopController.ShopType.Tools);
        Tap(mini.gameObject, "Content/btn_close");
        Assert.True(mini == null);
        Assert.Equal(0, PopUpManager.Instance.getViewCount());
    }

    /// <summary>
    /// Builds an unlock-by-video view. The object stays inactive until its buttons and callback are
    /// assigned, because Unity runs the components' Awake and OnEnable only on activation. The Step
    /// then lets Start run. Each unlock result is added to the list.
    /// </summary>
    static UnlockByVideo PlaceUnlockByVideo(List<bool> unlocks)
    {
        var go = new GameObject("UnlockByVideo");
        go.SetActive(false);
        go.transform.SetParent(Scene("/Canvas").transform, false);
        go.AddComponent<RectTransform>();
        go.AddComponent<ViewEffect>();
        var view = go.AddComponent<UnlockByVideo>();
        view.closeBtn = Child(go, "btn_close").transform;
        view.shopBtn = Child(go, "btn_shop").transform;
        view.videoBtn = Child(go, "btn_video").transform;
        view.unlockAction += unlocks.Add;
        go.SetActive(true);
        Host.Step();
        return view;
    }

    [Fact]
    public void UnlockByVideoUnlocksAfterAFinishedVideo()
    {
        AddMiniShop();
        var unlocks = new List<bool>();
        var view = PlaceUnlockByVideo(unlocks);
        PluginManager.Instance.TestAdReady = true;
        Tap(view.gameObject, "btn_video");
        Assert.Empty(unlocks);
        PluginManager.Instance.TestFinishRewardAd(false);
        Host.Run(0.5f);
        // The unlock arrives only after the video finishes and the view's half-second close has
        // run.
        Assert.Equal(new[] { true }, unlocks);
        Assert.True(view == null);
    }

    [Fact]
    public void UnlockByVideoOfflineOrSkippedGivesNoUnlock()
    {
        AddMiniShop();
        var unlocks = new List<bool>();
        var view = PlaceUnlockByVideo(unlocks);
        PluginManager.netAvailable = false;
        Tap(view.gameObject, "btn_video");
        Assert.Equal(OfflineText, Object.FindObjectOfType<AlertPopUp>().txtInfo.text);
        PluginManager.netAvailable = true;
        PluginManager.Instance.TestAdReady = true;
        Tap(view.gameObject, "btn_video");
        // The skipped video gives no unlock, although the view still closes.
        PluginManager.Instance.TestFinishRewardAd(true);
        Host.Run(0.5f);
        Assert.Empty(unlocks);
        Assert.True(view == null);
    }

    [Fact]
    public void UnlockByVideoCloseClosesAndShopOpensTheShop()
    {
        // The shop is registered so that the shop button can open it.
        AddShop();
        var unlocks = new List<bool>();
        var view = PlaceUnlockByVideo(unlocks);
        Tap(view.gameObject, "btn_close");
        Assert.True(view == null);

        view = PlaceUnlockByVideo(unlocks);
        Tap(view.gameObject, "btn_shop");
        Assert.True(view == null);
        Assert.NotNull(Object.FindObjectOfType<ShopController>());
        // Neither closing nor going to the shop counts as an unlock.
        Assert.Empty(unlocks);
    }
}
