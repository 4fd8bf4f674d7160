/*
 * Checks that the game's saved values survive a reload and that a fresh install gets the defaults.
 * Each test writes values through GameData, UnlockManager or PlayerPrefs directly, then calls
 * LoadSaves or Launch and reads them back. Key reads GameData's private key names by reflection,
 * so the assertions use the same PlayerPrefs keys as the game. DayLocked wraps UnlockManager's
 * timed-unlock check.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The saved state of GameData and UnlockManager.</summary>
public class SaveTests : GameTest
{
    /// <summary>
    /// Reads a private static string field of GameData by reflection. A field that does not exist
    /// makes GetField return null, and the GetValue call then throws.
    /// </summary>
    static string Key(string name)
    {
        return (string)typeof(GameData).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    /// <summary>
    /// Starts the game the way a launch does: it adds the loader, creates the launch page
    /// controller and steps one frame so the controller's startup code loads the saves.
    /// </summary>
    internal static void Launch()
    {
        AddLoader();
        new GameObject("LanchPage").AddComponent<LanchPageViewController>();
        Host.Step();
    }

    /// <summary>
    /// Asks whether an item unlocked for a limited time is still locked for the given shop type.
    /// </summary>
    static bool DayLocked(string id, MiniShopController.ShopType type)
    {
        return UnlockManager.instance.Islocked(UnlockManager.UnLockTime.UnLockInTime, id, type);
    }

    [Fact]
    public void LaunchLoadsEverySavedValueAndAFreshInstallGetsTheDefaults()
    {
        // The values are written before Launch, so every assertion below proves that the launch
        // page loaded them.
        PlayerPrefs.SetInt(Key("AudioSwitchKey"), 0);
        PlayerPrefs.SetInt(Key("MaxAvailableKey"), 3);
        PlayerPrefs.SetInt(Key("CharacterPositionKey"), 2);
        PlayerPrefs.SetInt(Key("MaxScoreKey"), 57);
        // The completion save has six slots, each followed by a dash. Here levels 2 and 5 are
        // marked, which is why the check below expects true only at positions 2 and 5.
        PlayerPrefs.SetString(Key("CompleteInfoKey"), "0-1-0-0-1-0-");
        PlayerPrefs.SetInt(AppConfigs.Iapid_Levels, 1);
        Launch();
        var data = GameData.Instance;
        Assert.False(data.AudioOn);
        // Saved audio off also silences the AudioListener, not just the flag.
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(new[] { 3, 2, 57 }, new[] { data.MaxAvailableId, data.CharacterSitLevelId, data.MaxScore });
        Assert.Equal(new[] { false, true, false, false, true, false }, new[] { 1, 2, 3, 4, 5, 6 }.Select(data.isLevelComplete));
        Assert.True(UnlockManager.instance.isLevelsUnlocked);
        Assert.False(UnlockManager.instance.isFullUnlocked || UnlockManager.instance.isToolsUnlocked || UnlockManager.instance.isAdsUnlocked);

        // With every key cleared, reloading shows the defaults: audio on, max available 1,
        // character place 1, score 0, no completed levels and no packs.
        PlayerPrefs.DeleteAll();
        LoadSaves();
        Assert.True(data.AudioOn);
        Assert.Equal(new[] { 1, 1, 0 }, new[] { data.MaxAvailableId, data.CharacterSitLevelId, data.MaxScore });
        Assert.False(data.isLevelComplete(2) || data.isLevelComplete(5) || UnlockManager.instance.isLevelsUnlocked);
    }

    [Fact]
    public void CompletingSavesSixSlotsAsOneOrZeroAndIgnoresIdsAboveSix()
    {
        // A result of 2 is still saved as a plain 1. Level 7 has no slot, so it leaves the string
        // unchanged.
        GameData.Instance.completeLevel(2, 2);
        GameData.Instance.completeLevel(7, 1);
        Assert.Equal("0-1-0-0-0-0-", PlayerPrefs.GetString(Key("CompleteInfoKey"), null));
        LoadSaves();
        Assert.True(GameData.Instance.isLevelComplete(2));
        Assert.False(GameData.Instance.isLevelComplete(7));
        // Completing with 0 clears the slot again, giving six zeros.
        GameData.Instance.completeLevel(2, 0);
        Assert.Equal("0-0-0-0-0-0-", PlayerPrefs.GetString(Key("CompleteInfoKey"), null));
    }

    [Fact]
    public void NextPlayableLevelAndCharacterPlaceAreSavedAndCompletingOpensNothing()
    {
        // Completing level 1 does not unlock level 2; only the max available id opens levels.
        GameData.Instance.completeLevel(1, 1);
        Assert.True(UnlockManager.instance.isLevelLocked(2));
        GameData.Instance.setMaxAvailableId(3);
        // Setting 0 after 3 still leaves 3 after the reload, as asserted below.
        GameData.Instance.setMaxAvailableId(0);
        GameData.Instance.setCharacterPosition(3);
        LoadSaves();
        Assert.Equal(3, GameData.Instance.MaxAvailableId);
        Assert.Equal(3, GameData.Instance.CharacterSitLevelId);
        // Lock state follows the saved max available id: 3 is open and 4 is still locked.
        Assert.False(UnlockManager.instance.isLevelLocked(3));
        Assert.True(UnlockManager.instance.isLevelLocked(4));
    }

    [Fact]
    public void BestScoreIsSavedOnEveryAssignmentEvenALowerOne()
    {
        GameData.Instance.MaxScore = 120;
        // The lower score overwrites the higher one; no best-of comparison is made on save.
        GameData.Instance.MaxScore = 30;
        LoadSaves();
        Assert.Equal(30, GameData.Instance.MaxScore);
    }

    [Fact]
    public void SoundSwitchIsSavedBothWays()
    {
        GameData.Instance.setAudioOn(false);
        LoadSaves();
        Assert.False(GameData.Instance.AudioOn);
        GameData.Instance.setAudioOn(true);
        LoadSaves();
        Assert.True(GameData.Instance.AudioOn);
    }

    [Fact]
    public void PackFlagsAreSavedUnderTheStoreProductIdAsOneOrZero()
    {
        var unlocks = UnlockManager.instance;
        // Each flag setter writes straight to PlayerPrefs under the pack's store product id. Tools
        // is set and then cleared, so its saved value is 0.
        unlocks.isFullUnlocked = true;
        unlocks.isToolsUnlocked = true;
        unlocks.isAdsUnlocked = true;
        unlocks.isToolsUnlocked = false;
        Assert.Equal(1, PlayerPrefs.GetInt("net.example.nerdygirllove.unlockall", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("net.example.nerdygirllove.decorations", -1));
        Assert.Equal(1, PlayerPrefs.GetInt("net.example.nerdygirllove.noads", -1));
        // Overwriting the full-pack key and reloading proves that the flags are read back from
        // PlayerPrefs rather than kept in memory.
        PlayerPrefs.SetInt("net.example.nerdygirllove.unlockall", 0);
        LoadSaves();
        Assert.False(unlocks.isFullUnlocked || unlocks.isToolsUnlocked);
        Assert.True(unlocks.isAdsUnlocked);
    }

    [Fact]
    public void DayUnlockLastsADayAndOnlyAMatchingPackOrFullOverridesIt()
    {
        // Current time in minutes: ticks are 100 ns units, times 1e-7 gives seconds, and dividing
        // by 60 gives minutes. An item stamped 22*60 minutes ago (22 hours) is still open, while
        // one stamped 26 hours ago is locked again.
        int now = (int)(System.DateTime.Now.Ticks * 0.0000001f / 60);
        PlayerPrefs.SetInt("level2_tool1", now - 22 * 60);
        PlayerPrefs.SetInt("level2_second_tool2", now - 26 * 60);
        Assert.False(DayLocked("level2_tool1", MiniShopController.ShopType.Levels));
        Assert.True(DayLocked("level2_second_tool2", MiniShopController.ShopType.Tools));
        // An empty or null id is never reported as locked.
        Assert.False(DayLocked("", MiniShopController.ShopType.Tools) || DayLocked(null, MiniShopController.ShopType.Tools));

        // The levels pack opens only Levels-type items, so the Tools item stays locked until the
        // full pack is set.
        UnlockManager.instance.isLevelsUnlocked = true;
        Assert.False(DayLocked("level1_bicycle", MiniShopController.ShopType.Levels));
        Assert.True(DayLocked("level2_second_tool2", MiniShopController.ShopType.Tools));
        UnlockManager.instance.isFullUnlocked = true;
        Assert.False(DayLocked("level2_second_tool2", MiniShopController.ShopType.Tools));
    }

    [Fact]
    public void WornItemsAreSavedPerTypeUnderTheCharactersKeys()
    {
        // setWear saves one value per wear type under the character's key prefix. A type that was
        // never set reads back as 0.
        GameData.setWear(CharacterConfigs.WearType.Hat, 3);
        GameData.setWear(CharacterConfigs.WearType.Decoration, 19);
        Assert.Equal(3, PlayerPrefs.GetInt("NerdyGirl_hat", 0));
        Assert.Equal(19, PlayerPrefs.GetInt("NerdyGirl_decoration", 0));
        Assert.Equal(3, GameData.getWearId(CharacterConfigs.WearType.Hat));
        Assert.Equal(0, GameData.getWearId(CharacterConfigs.WearType.Clothes));
    }
}
