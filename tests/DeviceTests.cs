/*
 * Checks device-level behaviour: which in-app product ids the game uses, which owned purchases
 * turn ads off at launch, how the reward-video view reacts to each ad type showing, closing or
 * failing, and which analytics screen a level scene reports. Each test starts from the fresh world
 * GameTest builds. It drives the game through Host steps and PluginManager's test hooks, then
 * reads what the game left in Time, AudioManager or ModuleManager.
 */
using UnityEngine;
using Xunit;

/// <summary>The store, ads and analytics not already taken by the shop, home and pop-up tests.</summary>
public class DeviceTests : GameTest
{
    [Fact]
    public void ProductIdsAreAmazonsWhenTheDeviceNamesAmazonAndGooglePlaysOtherwise()
    {
        // The default host reports Google Play, so every generic id must equal its Google Play
        // constant before the platform code is changed.
        Assert.Equal(AppConfigs.PlatFormType.Unity_GOOGLEPLAY, AppConfigs.getPlatformCode());
        Assert.Equal(
            new[] { AppConfigs.Iapid_Full_GOOGLEPLAY, AppConfigs.Iapid_Tools_GOOGLEPLAY, AppConfigs.Iapid_Levels_GOOGLEPLAY, AppConfigs.Iapid_Ads_GOOGLEPLAY },
            new[] { AppConfigs.Iapid_Full, AppConfigs.Iapid_Tools, AppConfigs.Iapid_Levels, AppConfigs.Iapid_Ads });
        // The platform code changes after the ids were already read once, so the assertion below
        // shows the id is looked up again on each access.
        Host.IapPlatformCode = 33;
        Assert.Equal(AppConfigs.Iapid_Full_AMAZON, AppConfigs.Iapid_Full);
    }

    [Theory]
    [InlineData(AppConfigs.Iapid_Full_GOOGLEPLAY, true)]
    [InlineData(AppConfigs.Iapid_Ads_GOOGLEPLAY, true)]
    [InlineData(AppConfigs.Iapid_Tools_GOOGLEPLAY, false)]
    [InlineData(AppConfigs.Iapid_Levels_GOOGLEPLAY, false)]
    public void LaunchRemovesAdsOnlyWhenTheFullOrNoAdsPackIsOwned(string owned, bool removed)
    {
        // The purchase exists only as a saved flag keyed by its product id, set before launch so
        // start-up can read it.
        PlayerPrefs.SetInt(owned, 1);
        SaveTests.Launch();
        Assert.Equal(removed, PluginManager.Instance.IsAdRemovedByIAP);
        // With ads removed, a banner request must report that nothing was shown; otherwise it must
        // show.
        Assert.Equal(!removed, PluginManager.Instance.TestShowAd(AdType.Banner));
    }

    [Fact]
    public void RewardViewPausesForCrossAdsButNotForBannersOrInterstitials()
    {
        PluginManager.Instance.TestAdReady = true;
        new GameObject("RewardAds").AddComponent<RewardAds>();
        Host.Step();
        PluginManager.Instance.TestCloseAd(AdType.RewardAds);
        PluginManager.Instance.TestShowAd(AdType.Banner);
        PluginManager.Instance.TestShowAd(AdType.InterstitalAds);
        // Banners and interstitials must leave time running while the reward view exists.
        Assert.Equal(1f, Time.timeScale);
        PluginManager.Instance.TestShowAd(AdType.CrossAds);
        // A cross ad both freezes time and mutes audio; closing it must put both back to 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, AudioManager.Instance.volume);
        PluginManager.Instance.TestCloseAd(AdType.CrossAds);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, AudioManager.Instance.volume);
    }

    [Fact]
    public void RewardViewClosesAndResumesWhenTheCrossAdFails()
    {
        PluginManager.Instance.TestAdReady = true;
        var ads = new GameObject("RewardAds").AddComponent<RewardAds>();
        AdType? failed = null;
        // The handler records which ad type failed, so the test can tell a cross-ad failure from
        // any other.
        ads.OnFailed += t => failed = t;
        Host.Step();
        PluginManager.Instance.TestShowAd(AdType.CrossAds);
        PluginManager.Instance.TestFailAd(AdType.CrossAds);
        // One more frame lets the view react to the failure, resume time and destroy itself.
        Host.Step();
        Assert.Equal(AdType.CrossAds, failed);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Object.FindObjectOfType<RewardAds>());
    }

    [Theory]
    [InlineData("Level1", "comb2.0_noncore_sports")]
    [InlineData("Level2", "comb2.0_core_facial")]
    [InlineData("Level3", "comb2.0_core_makeup")]
    [InlineData("Level4", "comb2.0_core_hidden")]
    [InlineData("Level5", "comb2.0_noncore_cheerleader")]
    [InlineData("Level1_Jump", null)]
    [InlineData("Elsewhere", null)]
    public void EnteringALevelReportsItsScreenWithCrossPromotionAndOtherScenesReportNothing(string scene, string screen)
    {
        // An empty scene body is enough, because only the report made on entering the scene is
        // checked.
        Host.AddScene(scene, () => { });
        AddLoader();
        MySceneManager.Instance.replaceSceneNoAds(scene, false);
        RunUntil(() => Host.SceneName == scene && Object.FindObjectOfType<SceneLoading2>() == null);
        // Level1_Jump and unknown scenes must leave LastModule null, and cross-promotion is
        // flagged exactly when a screen is reported.
        Assert.Equal(screen, ModuleManager.Instance.LastModule);
        Assert.Equal(screen != null, ModuleManager.Instance.LastShowCBCP);
    }
}
