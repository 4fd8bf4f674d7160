using UnityEngine;

/// <summary>
/// URL of the StreamingAssets folder for WWW, ending with "/" so callers append relative paths
/// such as "Levels/level2.png".
/// </summary>
public static class FileUtil
{
    public static string streamingAssetPath
    {
        get
        {
            // On Android the folder is already a "jar:file://" URL inside the package.
            if (Application.platform == RuntimePlatform.Android)
            {
                return Application.streamingAssetsPath + "/";
            }
            return "file://" + Application.streamingAssetsPath + "/";
        }
    }
}
