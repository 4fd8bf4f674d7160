using UnityEngine;

/// <summary>
/// Reaches the native Android side through JNI.
/// </summary>
public static class AndroidHelper
{
    /// <summary>
    /// Java class of the store bridge. Its static int platformCode names the store: 32 Google Play,
    /// 33 Amazon.
    /// </summary>
    public const string IapManagerClassName = "plugins.IapManager";

    /// <summary>
    /// Returns the Java IAP manager class. Never null, so a GetStatic can be chained on it.
    /// </summary>
    public static AndroidJavaObject getIapManagerAndroidObject()
    {
        return new AndroidJavaClass(IapManagerClassName);
    }
}
