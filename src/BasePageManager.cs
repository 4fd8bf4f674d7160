/*
 * Preloads a page's listed images from Resources or StreamingAssets into static caches keyed by
 * path, optionally starts background music, and removes the SceneLoading2 loading screen once
 * every asset coroutine has finished. Start finds the loader, StartPreLoad launches one coroutine
 * per asset, the last one to finish calls PreLoadComplete, and OnDestroy frees and clears the
 * caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BasePageManager : MonoBehaviour
{
    public enum AssetPath
    {
        StreamingAssets,
        Resources
    }

    public enum AssetType
    {
        Sprite,
        Texture2D,
        Audio,
        Text
    }

    [System.Serializable]
    public class Asset
    {
        public string path;
        public AssetPath folder;
        public AssetType type;
        /// <summary>
        /// Used only for StreamingAssets sprites; Resources sprites are always built with FullRect.
        /// </summary>
        public SpriteMeshType meshType = SpriteMeshType.Tight;
        public string description;
    }

    public AudioClip bgMusic;
    public Asset[] preLoadTextures;
    int m_loadIndex = 0;
    int m_loadTotal = 0;

    /// <summary>
    /// Static, so entries persist across pages until some BasePageManager is destroyed; a repeated
    /// path overwrites the earlier entry.
    /// </summary>
    public static Dictionary<string, Sprite> cacheSprite = new Dictionary<string, Sprite>();
    public static Dictionary<string, Texture2D> cacheTexture2D = new Dictionary<string, Texture2D>();
    public static Dictionary<string, System.Object> sharedData = new Dictionary<string, System.Object>();

    private SceneLoading2 m_sceneLoading2;

    protected virtual void Start()
    {
        m_sceneLoading2 = FindObjectOfType(typeof(SceneLoading2)) as SceneLoading2;
    }

    /// <summary>
    /// Needs Start to have run first, since PreLoadComplete removes the loading screen only if
    /// Start found one; with no assets it completes at once.
    /// </summary>
    public void StartPreLoad()
    {
        if (bgMusic)
        {
            AudioManager.Instance.PlayBgMusic(bgMusic, true);
        }

        if (preLoadTextures != null && preLoadTextures.Length > 0)
        {
            m_loadTotal = preLoadTextures.Length;
            foreach (var asset in preLoadTextures)
            {
                StartCoroutine(LoadAsset(asset));
            }
        }
        else
        {
            PreLoadComplete();
        }
    }

    /// <summary>
    /// Audio and Text assets are not loaded or cached, but they still count toward m_loadIndex so
    /// that completion is reached. Example: three assets set m_loadTotal to 3, each coroutine adds
    /// one after its load, and the coroutine that brings the count to 3 waits 0.1 s and calls
    /// PreLoadComplete.
    /// </summary>
    IEnumerator LoadAsset(Asset asset)
    {
        if (asset.folder == AssetPath.Resources)
        {
            switch (asset.type)
            {
                case AssetType.Sprite:
                case AssetType.Texture2D:
                    ResourceRequest req = Resources.LoadAsync<Texture2D>(asset.path);
                    yield return req;
                    Texture2D t = (Texture2D)req.asset;
                    cacheTexture2D[asset.path] = t;
                    if (asset.type == AssetType.Sprite)
                    {
                        cacheSprite[asset.path] = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
                    }
                    break;
            }
            m_loadIndex++;
        }
        else
        {
            WWW www = new WWW(FileUtil.streamingAssetPath + asset.path);
            yield return www;
            switch (asset.type)
            {
                case AssetType.Sprite:
                case AssetType.Texture2D:
                    Texture2D t = www.textureNonReadable;
                    cacheTexture2D[asset.path] = t;
                    if (asset.type == AssetType.Sprite)
                    {
                        cacheSprite[asset.path] = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 100, 0, asset.meshType);
                    }
                    break;
            }

            www.Dispose();
            m_loadIndex++;
        }

        if (m_loadIndex == m_loadTotal)
        {
            yield return new WaitForSeconds(0.1f);

            PreLoadComplete();
        }
    }

    protected virtual void PreLoadComplete()
    {
        if (m_sceneLoading2)
        {
            m_sceneLoading2.StartCoroutine(m_sceneLoading2.RemoveLoading());
            m_sceneLoading2 = null;
        }
    }

    /// <summary>
    /// Destroys every cached sprite and texture, including ones other pages loaded, because the
    /// caches are static.
    /// </summary>
    protected virtual void OnDestroy()
    {
        foreach (var sprite in cacheSprite.Values)
        {
            DestroyImmediate(sprite);
        }
        foreach (var texture in cacheTexture2D.Values)
        {
            DestroyImmediate(texture);
        }

        cacheSprite.Clear();
        cacheTexture2D.Clear();
    }
}
