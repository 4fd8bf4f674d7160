using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/// <summary>
/// Loads images as sprites, from Resources or from StreamingAssets, and puts them on a sprite
/// object or a UI Image. The LoadTexture methods are coroutines for StartCoroutine.
/// </summary>
public static class SpriteLoader
{
    public enum ResourceType
    {
        Resources,
        StreamingAssets
    }

    /// <summary>
    /// Sets the loaded sprite on the target's SpriteRenderer, then calls onLoaded (may be null).
    /// </summary>
    public static IEnumerator LoadTexture(ResourceType type, string path, GameObject target, Action onLoaded)
    {
        return load(type, path, (sprite) =>
        {
            SpriteRenderer spriteRenderer = target.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = sprite;
            }
        }, onLoaded);
    }

    /// <summary>
    /// Sets the loaded sprite on the Image, then calls onLoaded (may be null).
    /// </summary>
    public static IEnumerator LoadTexture(ResourceType type, string path, Image target, Action onLoaded)
    {
        return load(type, path, (sprite) =>
        {
            target.sprite = sprite;
        }, onLoaded);
    }

    /// <summary>
    /// Synchronous load of a sprite from Resources, such as "photoCard3".
    /// </summary>
    public static Sprite LoadSprite(string name)
    {
        return Resources.Load<Sprite>(name);
    }

    /// <summary>
    /// StreamingAssets paths are relative file names with extension ("Map/phone_1.png"); Resources
    /// paths have none, so an extension given is dropped.
    /// </summary>
    static IEnumerator load(ResourceType type, string path, Action<Sprite> apply, Action onLoaded)
    {
        Texture2D texture = null;
        if (type == ResourceType.StreamingAssets)
        {
            WWW www = new WWW(FileUtil.streamingAssetPath + path);
            yield return www;
            texture = www.textureNonReadable;
            www.Dispose();
        }
        else
        {
            string resourcePath = path;
            int dot = resourcePath.LastIndexOf('.');
            if (dot > resourcePath.LastIndexOf('/'))
            {
                resourcePath = resourcePath.Substring(0, dot);
            }
            texture = Resources.Load<Texture2D>(resourcePath);
        }

        if (texture != null)
        {
            apply(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f));
        }

        // Called even when nothing could be loaded, so callers that chain loads keep going.
        if (onLoaded != null)
        {
            onLoaded();
        }
    }
}
