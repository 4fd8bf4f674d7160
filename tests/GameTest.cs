using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: an empty world, a main camera, the saves loaded, and the few builders
/// that many jobs need (the loader prefab, pop-up prefabs, scene objects by path).
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.Reset();
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        GameObject.DontDestroyOnLoad(camera);
        PluginManager.netAvailable = true;
        // The game's static completion count and the GameData singleton outlive a scene; each
        // test starts from a fresh game.
        typeof(UIController).GetField("LevelFinishCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
        GameData.Instance.ToCompleteId = 0;
        LoadSaves();
    }

    public void Dispose()
    {
        Host.Reset();
    }

    protected static void LoadSaves()
    {
        GameData.Instance.loadDatas();
        UnlockManager.instance.loadData();
    }

    /// <summary>The SceneLoading2 prefab that every scene change instantiates.</summary>
    protected static SceneLoading2 AddLoader()
    {
        var loader = Prefab("SceneLoading2", "loadingContent");
        var loading = loader.AddComponent<SceneLoading2>();
        loading.group = loader.AddComponent<CanvasGroup>();
        loading.loadingContent = loader.transform.Find("loadingContent");
        return loading;
    }

    /// <summary>A prefab registered under path, with empty children at the given relative paths.</summary>
    protected static GameObject Prefab(string path, params string[] children)
    {
        var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        Host.AddResource(path, go);
        foreach (var child in children) Child(go, child);
        return go;
    }

    /// <summary>A pop-up prefab with its controller and view effect.</summary>
    protected static T Popup<T>(string path, params string[] children) where T : Component
    {
        var go = Prefab(path, children);
        go.AddComponent<RectTransform>();
        go.AddComponent<ViewEffect>();
        return go.AddComponent<T>();
    }

    /// <summary>The confirm pop-up prefab, its text at Content/txt.</summary>
    protected static ConfirmPopUpController AddConfirm()
    {
        var confirm = Popup<ConfirmPopUpController>("ConfirmPopUp", "Content/btn_yes", "Content/btn_close", "Content/txt");
        confirm.txtInfo = confirm.transform.Find("Content/txt").gameObject.AddComponent<Text>();
        return confirm;
    }

    protected static void AddShop()
    {
        Popup<ShopController>("ShopPopUp", "Content/btn_close", "Content/btn_full", "Content/btn_tools",
            "Content/btn_levels", "Content/btn_ads", "Content/btn_restore").transform.Find("Content").gameObject.AddComponent<ScaleEffect>();
    }

    /// <summary>The mini-shop prefab with the reward video view and the alert it may open.</summary>
    protected static void AddMiniShop()
    {
        Popup<MiniShopController>("MiniShopPopUp", "Content/btn_close", "Content/btn_full", "Content/btn_mainShop",
            "Content/btn_getFree", "Content/btn_tools", "Content/btn_levels");
        var ads = Prefab("RewardAds");
        ads.AddComponent<RectTransform>();
        ads.AddComponent<RewardAds>();
        var alert = Popup<AlertPopUp>("AlertPopUp", "Content/ButtonClose", "Content/txt");
        alert.txtInfo = alert.transform.Find("Content/txt").gameObject.AddComponent<Text>();
    }

    /// <summary>The intro book prefab of a level, its story pages on blank atlases.</summary>
    protected static LevelBook AddBook()
    {
        var book = Popup<LevelBook>("book");
        book.skeletonAnimation = book.gameObject.AddComponent<SkeletonAnimation>();
        book.story1AtlasAsset = new AtlasAsset { name = "s1", materials = new[] { Resources.Load<Material>("s1") } };
        book.story2AtlasAsset = new AtlasAsset { name = "s2", materials = new[] { Resources.Load<Material>("s2") } };
        return book;
    }

    /// <summary>The level photo and star view prefabs that a finished or left level shows.</summary>
    protected static (LevelPhoto photo, StarView star) AddEndViews()
    {
        var photo = Popup<LevelPhoto>("LevelPhoto", "content/closeBtn", "content/downLoadBtn", "content/photo");
        photo.photoImage = photo.transform.Find("content/photo").gameObject.AddComponent<Image>();
        var star = Popup<StarView>("starView", "content/replayBtn", "content/homeBtn", "content/nextBtn", "content/noNextBtn",
            "content/stars/1", "content/stars/2", "content/stars/3", "content/title");
        star.levelStars = star.transform.Find("content/stars");
        star.levelTxt = star.transform.Find("content/title").gameObject.AddComponent<Text>();
        return (photo, star);
    }

    /// <summary>Finds or makes the object at a relative path under parent.</summary>
    protected static GameObject Child(GameObject parent, string path)
    {
        var current = parent.transform;
        foreach (var name in path.Split('/'))
        {
            var next = current.Find(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.SetParent(current, false);
            }
            current = next;
        }
        return current.gameObject;
    }

    /// <summary>Finds or makes a scene object at an absolute path such as "/Canvas/btn_shop".</summary>
    protected static GameObject Scene(string path)
    {
        var names = path.TrimStart('/').Split(new[] { '/' }, 2);
        var root = GameObject.Find("/" + names[0]) ?? new GameObject(names[0]);
        return names.Length == 1 ? root : Child(root, names[1]);
    }

    /// <summary>A player's tap, then time for the button's squash tween and its handler.</summary>
    protected static void Tap(GameObject go, float seconds = 0.5f)
    {
        Host.Click(go);
        Host.Run(seconds);
    }

    protected static void Tap(string path, float seconds = 0.5f)
    {
        Tap(GameObject.Find(path), seconds);
    }

    /// <summary>Runs frames until the condition holds, failing after the given seconds.</summary>
    protected static void RunUntil(Func<bool> condition, float seconds = 20f)
    {
        for (float t = 0; !condition(); t += 1f / 60f)
        {
            Assert.True(t < seconds, "condition not met in " + seconds + " s");
            Host.Step();
        }
    }
}
