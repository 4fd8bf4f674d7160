/*
 * Supplies fixed configuration: store product ids for three storefronts, a privacy page address
 * and prompt texts, plus properties that pick the product id for the current store. Each Iapid
 * property calls getPlatformCode on every read. getPlatformCode reports Google Play inside the
 * Unity editor and otherwise reads an integer from a native Android object through AndroidHelper.
 */
using UnityEngine;

public class AppConfigs
{
	/// <summary>
	/// Selects which of the three product id sets the Iapid properties return.
	/// </summary>
	public enum PlatFormType
	{
        Unity_IOS = 0,
        Unity_GOOGLEPLAY = 1,
        Unity_AMAZON = 2
	}

    public const string Iapid_Full_IOS = "net.example.nerdygirl2.unlockall";
    public const string Iapid_Tools_IOS = "net.example.nerdygirl2.decorations";
    public const string Iapid_Levels_IOS = "net.example.nerdygirl2.levels";
    public const string Iapid_Ads_IOS = "net.example.nerdygirl2.noads";

    public const string Iapid_Full_GOOGLEPLAY = "net.example.nerdygirllove.unlockall";
    public const string Iapid_Tools_GOOGLEPLAY = "net.example.nerdygirllove.decorations";
    public const string Iapid_Levels_GOOGLEPLAY = "net.example.nerdygirllove.levels";
    public const string Iapid_Ads_GOOGLEPLAY = "net.example.nerdygirllove.noads";

    public const string Iapid_Full_AMAZON = "net.example.nerdygirllovestory.unlockall";
    public const string Iapid_Tools_AMAZON = "net.example.nerdygirllovestory.decorations";
    public const string Iapid_Levels_AMAZON = "net.example.nerdygirllovestory.levels";
    public const string Iapid_Ads_AMAZON = "net.example.nerdygirllovestory.noads";

    public const string Privacy_Url = "http://www.studio.example/privacy-policy/";

    /// <summary>
    /// Fixed English prompt texts used as-is, with no formatting placeholders.
    /// </summary>
    public const string Net_NotAvailable = "Please check your internet & try again later.";
    public const string GoMap_tips = "Are you sure you want to return to the map page?";
    public const string GoHome_tips = "Are you sure you want to return to the home page?";
    public const string GoDress_tips = "Are you sure you want to return to the dress room?";
    public const string SkipLevel_tips = "You have not used all of the tools! Are you sure you want to skip it? ";
    public const string ResetGame_tips = "Are you sure you want to reset the game?";
    public const string RepeatBuy_tips = "You have already purchased this package!";
    public const string CompletePreLevel_tips = "Please finish previous level!";

    /// <summary>
    /// Returns the Full product id for the detected store; a type outside the three known members
    /// falls through to string.Empty.
    /// </summary>
    public static string Iapid_Full
    {
        get
        {
            PlatFormType type = AppConfigs.getPlatformCode();
            if (type == PlatFormType.Unity_IOS)
            {
                return Iapid_Full_IOS;
            }
            else if (type == PlatFormType.Unity_GOOGLEPLAY)
            {
                return Iapid_Full_GOOGLEPLAY;
            }
            else if (type == PlatFormType.Unity_AMAZON)
            {
                return Iapid_Full_AMAZON;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Same selection as Iapid_Full, applied to the Tools ids; each read calls getPlatformCode
    /// again, including its native call and log line outside the editor.
    /// </summary>
    public static string Iapid_Tools
    {
        get
        {
            PlatFormType type = AppConfigs.getPlatformCode();
            if (type == PlatFormType.Unity_IOS)
            {
                return Iapid_Tools_IOS;
            }
            else if (type == PlatFormType.Unity_GOOGLEPLAY)
            {
                return Iapid_Tools_GOOGLEPLAY;
            }
            else if (type == PlatFormType.Unity_AMAZON)
            {
                return Iapid_Tools_AMAZON;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Same pattern for the Levels ids.
    /// </summary>
    public static string Iapid_Levels
    {
        get
        {
            PlatFormType type = AppConfigs.getPlatformCode();
            if (type == PlatFormType.Unity_IOS)
            {
                return Iapid_Levels_IOS;
            }
            else if (type == PlatFormType.Unity_GOOGLEPLAY)
            {
                return Iapid_Levels_GOOGLEPLAY;
            }
            else if (type == PlatFormType.Unity_AMAZON)
            {
                return Iapid_Levels_AMAZON;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Same pattern for the Ads ids; a store other than the three yields string.Empty.
    /// </summary>
    public static string Iapid_Ads
    {
        get
        {
            PlatFormType type = AppConfigs.getPlatformCode();
            if (type == PlatFormType.Unity_IOS)
            {
                return Iapid_Ads_IOS;
            }
            else if (type == PlatFormType.Unity_GOOGLEPLAY)
            {
                return Iapid_Ads_GOOGLEPLAY;
            }
            else if (type == PlatFormType.Unity_AMAZON)
            {
                return Iapid_Ads_AMAZON;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Decides the storefront: both desktop editors short-circuit to Google Play before any native
    /// call, so the Android object is read only outside those two editors.
    /// </summary>
    public static PlatFormType getPlatformCode()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return PlatFormType.Unity_GOOGLEPLAY;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return PlatFormType.Unity_GOOGLEPLAY;
        }

        // Reads the static int field named platformCode from the object AndroidHelper returns, and
        // logs it.
        int platformCode = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
        Debug.Log("platformCode---------->" + platformCode);

        // Google Play is the default: code 33 maps to Amazon, 32 keeps Google Play, and any other
        // value, such as 0, also yields Google Play.
        PlatFormType type = PlatFormType.Unity_GOOGLEPLAY;
        switch (platformCode)
        {
            case 32:
                type = PlatFormType.Unity_GOOGLEPLAY;
                break;
            case 33:
                type = PlatFormType.Unity_AMAZON;
                break;
        }
        return type;
    }
}
