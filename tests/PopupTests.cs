/*
 * Builds each pop-up or button from a bare prefab or scene object, drives it with Host clicks and
 * ShopTests.Tap, and checks the callbacks, saved settings, plugin counters and destruction that
 * follow. Several tests tap a second button soon after the first to show that a pop-up acts only
 * on the first one it receives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Rate-us, confirm and alert pop-ups, sound toggles, lock icons and photos.</summary>
public class PopupTests : GameTest
{
    static GameObject ShowRateUs(Action callBack)
    {
        Popup<RateUS>("list_rateUS", "content/btn_ok", "content/btn_cancel", "content/btn_close");
        RateUS.ShowRateUS(Scene("/Canvas").transform, callBack);
        // One step lets the new pop-up start before it is looked up.
        Host.Step();
        return Object.FindObjectOfType<RateUS>().gameObject;
    }

    [Fact]
    public void RateUsOkRatesOnceCallsBackAndCloses()
    {
        int calls = 0;
        var rate = ShowRateUs(() => calls++);
        // Ok followed quickly by cancel: only ok counts, giving one rating, one callback and no
        // pop-up left open.
        Host.Click(rate.transform.Find("content/btn_ok").gameObject);
        ShopTests.Tap(rate, "content/btn_cancel");
        Assert.Equal(1, PluginManager.Instance.internalSDk.rateUsCount);
        Assert.Equal(1, calls);
        Assert.True(rate == null);
        Assert.Equal(0, PopUpManager.Instance.getViewCount());
    }

    [Theory]
    [InlineData("content/btn_cancel")]
    [InlineData("content/btn_close")]
    public void RateUsCancelAndCloseCallBackWithoutRating(string button)
    {
        int calls = 0;
        var rate = ShowRateUs(() => calls++);
        ShopTests.Tap(rate, button);
        Assert.Equal(0, PluginManager.Instance.internalSDk.rateUsCount);
        Assert.Equal(1, calls);
        Assert.True(rate == null);
    }

    static ConfirmPopUpController ShowConfirm(List<bool> answers)
    {
        AddConfirm();
        Scene("/Canvas");
        var confirm = ConfirmPopUpController.CreateAlert();
        // answers.Add is the callback, so every answer the pop-up gives is recorded in order.
        confirm.Show("Sure?", answers.Add);
        Host.Step();
        return confirm;
    }

    [Theory]
    [InlineData("Content/btn_yes", "Content/btn_close", true)]
    [InlineData("Content/btn_close", "Content/btn_yes", false)]
    public void ConfirmAnswersTheFirstButtonOnlyAfterItsCloseAnimation(string first, string second, bool answer)
    {
        var answers = new List<bool>();
        var confirm = ShowConfirm(answers);
        Assert.Equal("Sure?", confirm.txtInfo.text);
        Host.Click(confirm.transform.Find(first).gameObject);
        // The second button is tapped 0.4 s after the first and is ignored; no answer has arrived
        // by then, and the first button's answer is there 0.5 s later, with the pop-up destroyed.
        ShopTests.Tap(confirm.gameObject, second, 0.4f);
        Assert.Empty(answers);
        Host.Run(0.5f);
        Assert.Equal(new[] { answer }, answers);
        Assert.True(confirm == null);
    }

    [Fact]
    public void AlertShowsItsTextUnderTheCanvasAndCloses()
    {
        AddMiniShop();
        var canvas = Scene("/Canvas");
        var alert = AlertPopUp.CreateAlert();
        alert.Show("Hello");
        Host.Step();
        Assert.Equal(canvas.transform, alert.transform.parent);
        Assert.Equal("Hello", alert.txtInfo.text);
        ShopTests.Tap(alert.gameObject, "Content/ButtonClose");
        Assert.True(alert == null);
    }

    static GameObject PublicButtons()
    {
        var list = Scene("/Canvas/public_btn_list");
        foreach (var name in new[] { "btn_shop", "btn_home", "btn_photo" }) Child(list, name);
        Child(list, "btn_sound").AddComponent<Toggle>();
        list.AddComponent<PublicBtnListController>();
        Host.Step();
        return list.transform.Find("btn_sound").gameObject;
    }

    [Fact]
    public void PublicSoundToggleMutesHalfASecondLaterAndUnmutesAtOnce()
    {
        var sound = PublicButtons();
        // The toggle starts off with sound on; switching it on mutes.
        Assert.False(sound.GetComponent<Toggle>().isOn);
        Host.Click(sound);
        // Sound is still on at 0.6 s and off by 1.0 s, while unmuting is already done by the end
        // of a 0.4 s tap.
        Host.Run(0.6f);
        Assert.True(GameData.Instance.AudioOn);
        Host.Run(0.4f);
        Assert.False(GameData.Instance.AudioOn);
        Assert.Equal(0f, AudioListener.volume);
        ShopTests.Tap(sound.transform.parent.gameObject, "btn_sound", 0.4f);
        Assert.True(GameData.Instance.AudioOn);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void PublicSoundToggleSecondQuickTapCancelsThePendingMute()
    {
        var sound = PublicButtons();
        Host.Click(sound);
        Host.Run(0.4f);
        // A second click at 0.4 s, before the mute lands, leaves sound on.
        Host.Click(sound);
        Host.Run(1.5f);
        Assert.True(GameData.Instance.AudioOn);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void SoundButtonSwitchesAndSavesTheSoundSetting()
    {
        var button = new GameObject("btn_sound");
        button.AddComponent<Toggle>();
        button.AddComponent<SoundBtnController>();
        Host.Step();
        Host.Click(button);
        Host.Run(1f);
        Assert.True(button.GetComponent<Toggle>().isOn);
        Assert.Equal(0f, AudioListener.volume);
        LoadSaves();
        Assert.False(GameData.Instance.AudioOn);
    }

    static LockIcon Lock(string id, MiniShopController.ShopType type)
    {
        // The id also serves as the PlayerPrefs key: setting tool_1 to 0 further down locks the
        // tool again.
        var icon = Scene("/Canvas/" + id).AddComponent<LockIcon>();
        icon.id = id;
        icon.unlockTime = UnlockManager.UnLockTime.UnLockInTime;
        icon.lockSprite = Resources.Load<Sprite>("choose_lock");
        icon.shopType = type;
        icon.isLocked = true;
        return icon;
    }

    static bool Locked(string id, MiniShopController.ShopType type)
    {
        return UnlockManager.instance.Islocked(UnlockManager.UnLockTime.UnLockInTime, id, type);
    }

    [Fact]
    public void LockIconTapAndAFinishedVideoFreeTheToolForADay()
    {
        AddMiniShop();
        var icon = Lock("tool_1", MiniShopController.ShopType.Tools);
        int unlocked = 0;
        icon.UnlockedAction += i => unlocked++;
        Host.Step();
        Assert.NotNull(icon.lockImg);
        Assert.True(Locked("tool_1", MiniShopController.ShopType.Tools));

        // Tapping a locked tool opens the mini shop with btn_tools shown; a finished reward video
        // then unlocks it, destroys its lock image and raises UnlockedAction exactly once.
        Host.Click(icon.gameObject);
        var mini = Object.FindObjectOfType<MiniShopController>();
        Assert.True(mini.transform.Find("Content/btn_tools").gameObject.activeSelf);
        PluginManager.Instance.TestAdReady = true;
        ShopTests.Tap(mini.gameObject, "Content/btn_getFree");
        PluginManager.Instance.TestFinishRewardAd(false);
        Host.Run(1f);
        Assert.False(icon.isLocked);
        Assert.Null(icon.lockImg);
        Assert.Equal(1, unlocked);
        Assert.False(Locked("tool_1", MiniShopController.ShopType.Tools));

        PlayerPrefs.SetInt("tool_1", 0);
        Assert.True(Locked("tool_1", MiniShopController.ShopType.Tools));
    }

    [Fact]
    public void LockIconsUnlockOnlyOnTheirMatchingPurchase()
    {
        AddMiniShop();
        var tool = Lock("tool_1", MiniShopController.ShopType.Tools);
        var level = Lock("level_1", MiniShopController.ShopType.Levels);
        Host.Step();
        Host.Click(tool.gameObject);
        PluginManager.Instance.TestPurchasePaid = true;
        // The tools purchase frees only the tool; level_1 stays locked, image and all, until the
        // full purchase.
        ShopTests.Tap(Object.FindObjectOfType<MiniShopController>().gameObject, "Content/btn_tools");
        Assert.False(tool.isLocked);
        Assert.True(level.isLocked && level.lockImg != null);
        Assert.True(Locked("level_1", MiniShopController.ShopType.Levels));

        ShopTests.Tap(Object.FindObjectOfType<MiniShopController>().gameObject, "Content/btn_full");
        Assert.False(level.isLocked);
        Assert.False(Locked("level_1", MiniShopController.ShopType.Levels));
    }

    /// <summary>The screenshot pop-up prefab; returns the public button list that opens it.</summary>
    static GameObject AddScreenShot()
    {
        // The pop-up needs a RectTransform, a pic RawImage that starts at 300 by 300 and a hidden
        // mask used for the flash.
        var prefab = Prefab("ScreenShotPopUp", "Content/Button", "pic", "mask");
        prefab.AddComponent<RectTransform>();
        var shot = prefab.AddComponent<ScreenShotPopUP>();
        shot.pic = prefab.transform.Find("pic").gameObject.AddComponent<RawImage>();
        shot.pic.rectTransform.sizeDelta = new Vector2(300, 300);
        shot.mask = prefab.transform.Find("mask").gameObject.AddComponent<Image>();
        shot.mask.gameObject.SetActive(false);
        return PublicButtons().transform.parent.gameObject;
    }

    [Fact]
    public void PhotoButtonCapturesFlashesShowsAndSavesTheScreenToTheAlbum()
    {
        var list = AddScreenShot();
        // 0.45 s after the tap the pop-up is still at scale zero with the flash mask on; a second
        // later the mask is off, the scale is one, the picture holds a screen-width capture and
        // pic is 400 wide.
        ShopTests.Tap(list, "btn_photo", 0.45f);
        var popup = Object.FindObjectOfType<ScreenShotPopUP>();
        Assert.Equal(Vector3.zero, popup.transform.localScale);
        Assert.True(popup.mask.gameObject.activeSelf);
        Host.Run(1f);
        Assert.False(popup.mask.gameObject.activeSelf);
        Assert.Equal(Vector3.one, popup.transform.localScale);
        Assert.Equal(Screen.width, popup.pic.texture.width);
        Assert.Equal(400f, popup.pic.rectTransform.sizeDelta.x, 3);
        Assert.Equal("Photo saved in album.", PluginManager.Instance.internalSDk.lastAlert);
        var path = PluginManager.Instance.sharePlugin.lastSavedPath;
        var png = File.ReadAllBytes(path);
        File.Delete(path);
        // The saved file must begin with the PNG signature bytes.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));

        ShopTests.Tap(popup.gameObject, "Content/Button");
        Assert.True(popup == null);
    }

    [Fact]
    public void OnAndroidARefusedPhotoPermissionShowsTheFailureAlertAndSavesNothing()
    {
        Host.Platform = RuntimePlatform.Android;
        PluginManager.Instance.TestPermissionRefused = true;
        // With the permission refused the pop-up still opens, but the failure alert is raised and
        // no path is saved.
        ShopTests.Tap(AddScreenShot(), "btn_photo", 1.5f);
        Assert.NotNull(Object.FindObjectOfType<ScreenShotPopUP>());
        Assert.StartsWith("Fail to save.", PluginManager.Instance.internalSDk.lastAlert);
        Assert.Null(PluginManager.Instance.sharePlugin.lastSavedPath);
    }
}
