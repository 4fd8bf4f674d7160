// Stand-in for the phone SDK's bridge: ads, billing, native alerts, rate-us, album saving, permission, quit and network state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using UnityEngine;

/// <summary>
/// No ad is ever ready and every purchase answers unpaid. Only a test's own use of the Test* members
/// makes an ad ready or a purchase paid. Store answers arrive two frames after the call; isIap is
/// true in between. Host.Reset() clears every event subscriber and every piece of state.
/// </summary>
public class PluginManager
{
    private static PluginManager s_instance;
    private static bool? s_netAvailable;

    static PluginManager()
    {
        Host.Resetting += onResetting;
        Host.FrameTick += onFrameTick;
    }

    public static PluginManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new PluginManager();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// The machine's network state, unless a test has set a value (cleared by Host.Reset()).
    /// </summary>
    public static bool netAvailable
    {
        get { return s_netAvailable ?? NetworkInterface.GetIsNetworkAvailable(); }
        set { s_netAvailable = value; }
    }

    public readonly InternalSDK internalSDk = new InternalSDK();
    public readonly SharePlugin sharePlugin;

    public bool IsAdRemovedByIAP { get; set; }

    /// <summary>True while a purchase or restore waits for the store's answer.</summary>
    public bool isIap { get; private set; }

    /// <summary>Assigned by the caller right before RequestPermission.</summary>
    public Action<bool> OnPermissionAction;

    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<AdType> OnAdsFailedHandler;
    public event Action OnImageSaveSuccessed;
    public event Action OnImageSaveFailed;
    public event Action OnShareDidSuccessed;
    public event Action OnShareDidFailed;

    // ---- Test-facing switches (nothing in the game, the example or a setting touches these) ----

    /// <summary>Test switch: a reward ad is ready, so ShowRewardAdOrShowCrossIfRewardNotReady shows it.</summary>
    public bool TestAdReady;

    /// <summary>Test switch: the store answers paid to purchases.</summary>
    public bool TestPurchasePaid;

    /// <summary>Test switch: the player refuses the photo-library permission.</summary>
    public bool TestPermissionRefused;

    /// <summary>The store account: ids bought paid land here; Restore answers with these. A test may add ids.</summary>
    public readonly List<string> TestOwnedIds = new List<string>();

    private bool m_rewardAdShowing;
    private Action m_storeAnswer;
    private int m_storeAnswerTicks;

    private PluginManager()
    {
        sharePlugin = new SharePlugin(this);
    }

    /// <summary>
    /// Shows the reward ad if one is ready (raises OnAdsShowHandler(RewardAds)); a cross-promotion is
    /// never ready either, so without a ready ad nothing is shown and this returns false.
    /// </summary>
    public bool ShowRewardAdOrShowCrossIfRewardNotReady()
    {
        if (!TestAdReady)
        {
            Debug.Log("[PluginManager] no reward ad and no cross ad ready");
            return false;
        }
        m_rewardAdShowing = true;
        if (OnAdsShowHandler != null)
        {
            OnAdsShowHandler(AdType.RewardAds);
        }
        return true;
    }

    /// <summary>
    /// Test call: the showing reward ad ends. Raises OnAdsRewardHandler(itemName, amount, isSkipped)
    /// and then OnAdsRemoveHandler(RewardAds). Returns false when no reward ad is showing.
    /// </summary>
    public bool TestFinishRewardAd(bool isSkipped, string itemName = "reward", int amount = 1)
    {
        if (!m_rewardAdShowing)
        {
            return false;
        }
        m_rewardAdShowing = false;
        if (OnAdsRewardHandler != null)
        {
            OnAdsRewardHandler(itemName, amount, isSkipped);
        }
        if (OnAdsRemoveHandler != null)
        {
            OnAdsRemoveHandler(AdType.RewardAds);
        }
        return true;
    }

    /// <summary>
    /// Test call: the SDK opens an ad of that type (raises OnAdsShowHandler). Banner and interstitial
    /// ads are not shown once IsAdRemovedByIAP is set; then nothing is raised and this returns false.
    /// </summary>
    public bool TestShowAd(AdType adType)
    {
        if (IsAdRemovedByIAP && (adType == AdType.Banner || adType == AdType.InterstitalAds))
        {
            return false;
        }
        if (OnAdsShowHandler != null)
        {
            OnAdsShowHandler(adType);
        }
        return true;
    }

    /// <summary>Test call: the SDK closes an ad of that type (raises OnAdsRemoveHandler).</summary>
    public void TestCloseAd(AdType adType)
    {
        if (OnAdsRemoveHandler != null)
        {
            OnAdsRemoveHandler(adType);
        }
    }

    /// <summary>Test call: an ad of that type fails to load or play (raises OnAdsFailedHandler).</summary>
    public void TestFailAd(AdType adType)
    {
        if (OnAdsFailedHandler != null)
        {
            OnAdsFailedHandler(adType);
        }
    }

    // ---- Billing ----

    /// <summary>
    /// Starts a store purchase. Two frames later isIap turns false and onResult(iapId, paid) runs;
    /// paid only when TestPurchasePaid is set at that moment. Ignored while another store call runs.
    /// </summary>
    public void BuyProduct(string iapId, Action<string, bool> onResult)
    {
        if (!startStoreCall("purchase " + iapId))
        {
            return;
        }
        m_storeAnswer = () =>
        {
            bool paid = TestPurchasePaid;
            Debug.Log("[PluginManager] purchase " + iapId + (paid ? " paid" : " not paid"));
            if (paid && !TestOwnedIds.Contains(iapId))
            {
                TestOwnedIds.Add(iapId);
            }
            onResult(iapId, paid);
        };
    }

    /// <summary>
    /// Asks the store to restore purchases. Two frames later isIap turns false and onRestored runs
    /// once for each id in TestOwnedIds (none unless a test bought paid or added one).
    /// </summary>
    public void RestoreProducts(Action<string> onRestored)
    {
        if (!startStoreCall("restore"))
        {
            return;
        }
        m_storeAnswer = () =>
        {
            Debug.Log("[PluginManager] restore answered with " + TestOwnedIds.Count + " product(s)");
            foreach (string iapId in TestOwnedIds.ToArray())
            {
                onRestored(iapId);
            }
        };
    }

    private bool startStoreCall(string what)
    {
        if (isIap)
        {
            Debug.Log("[PluginManager] " + what + " ignored: a store call is running");
            return false;
        }
        Debug.Log("[PluginManager] " + what + " started");
        isIap = true;
        m_storeAnswerTicks = 2;
        return true;
    }

    private static void onFrameTick()
    {
        if (s_instance == null || s_instance.m_storeAnswer == null)
        {
            return;
        }
        s_instance.m_storeAnswerTicks--;
        if (s_instance.m_storeAnswerTicks > 0)
        {
            return;
        }
        Action answer = s_instance.m_storeAnswer;
        s_instance.m_storeAnswer = null;
        s_instance.isIap = false;
        answer();
    }

    // ---- Device ----

    /// <summary>Photo-library permission: the player's answer (yes unless TestPermissionRefused) goes to OnPermissionAction.</summary>
    public void RequestPermission()
    {
        if (OnPermissionAction != null)
        {
            OnPermissionAction(!TestPermissionRefused);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    internal void raiseImageSave(bool saved)
    {
        Action handler = saved ? OnImageSaveSuccessed : OnImageSaveFailed;
        if (handler != null)
        {
            handler();
        }
    }

    private static void onResetting()
    {
        s_netAvailable = null;
        if (s_instance != null)
        {
            s_instance.clear();
        }
    }

    private void clear()
    {
        OnAdsShowHandler = null;
        OnAdsRemoveHandler = null;
        OnAdsFailedHandler = null;
        OnAdsRewardHandler = null;
        OnImageSaveSuccessed = null;
        OnImageSaveFailed = null;
        OnShareDidSuccessed = null;
        OnShareDidFailed = null;
        OnPermissionAction = null;
        IsAdRemovedByIAP = false;
        isIap = false;
        TestAdReady = false;
        TestPurchasePaid = false;
        TestPermissionRefused = false;
        TestOwnedIds.Clear();
        m_rewardAdShowing = false;
        m_storeAnswer = null;
        internalSDk.clear();
        sharePlugin.clear();
    }

    /// <summary>Native alert and rate-us: printed.</summary>
    public class InternalSDK
    {
        /// <summary>The last alert message shown (null after Host.Reset()).</summary>
        public string lastAlert { get; private set; }

        /// <summary>How many times rateUs was called since Host.Reset().</summary>
        public int rateUsCount { get; private set; }

        public void popAlertDialog(string message)
        {
            lastAlert = message;
            Debug.Log("[Alert] " + message);
        }

        public void rateUs()
        {
            rateUsCount++;
            Debug.Log("[RateUs] open the store rating page");
        }

        internal void clear()
        {
            lastAlert = null;
            rateUsCount = 0;
        }
    }

    /// <summary>Album: a folder named after the album under Application.persistentDataPath.</summary>
    public class SharePlugin
    {
        private readonly PluginManager m_manager;

        /// <summary>Full path of the last image written (null after Host.Reset()).</summary>
        public string lastSavedPath { get; private set; }

        internal SharePlugin(PluginManager manager)
        {
            m_manager = manager;
        }

        /// <summary>Writes the first length bytes as a PNG file, then raises OnImageSaveSuccessed (OnImageSaveFailed on an IO error).</summary>
        public void SaveImage(string albumName, byte[] bytes, int length)
        {
            bool saved;
            try
            {
                lastSavedPath = Host.SaveToAlbum(albumName, bytes, length);
                saved = true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                saved = false;
                Debug.Log("[Album] save failed: " + e.Message);
            }
            m_manager.raiseImageSave(saved);
        }

        internal void clear()
        {
            lastSavedPath = null;
        }
    }
}
