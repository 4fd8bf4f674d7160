using UnityEngine;

/// <summary>
/// The start: plays the engine's part for the launch scene and no more. It builds what the
/// launch scene and the SceneLoading2 prefab hold, then runs frames until the home page has
/// loaded and the loader is gone.
/// </summary>
public static class Program
{
    public static int Main()
    {
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        GameObject.DontDestroyOnLoad(camera);

        // The prefab that MySceneManager instantiates for every scene change.
        var loader = new GameObject("SceneLoading2");
        Host.AddResource("SceneLoading2", loader);
        var content = new GameObject("loadingContent");
        content.transform.SetParent(loader.transform);
        var loading = loader.AddComponent<SceneLoading2>();
        loading.group = loader.AddComponent<CanvasGroup>();
        loading.loadingContent = content.transform;

        Debug.Log("first run: " + GameData.Instance.isFirstRun());
        var launch = new GameObject("LanchPage");
        var controller = launch.AddComponent<LanchPageViewController>();
        controller.bgMusic = Resources.Load<AudioClip>("Sounds/bg_music");

        for (int frame = 0; frame < 60 * 60; frame++)
        {
            Host.Step();
            if (Host.SceneName == MySceneManager.HomeScene && Object.FindObjectOfType<SceneLoading2>() == null)
            {
                Debug.Log("home page loaded after " + Time.time.ToString("0.00") + " s");
                return 0;
            }
        }
        Debug.Log("the home page did not load");
        return 1;
    }
}
