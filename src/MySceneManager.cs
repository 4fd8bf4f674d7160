/*
 * Switches scenes through one object kept alive across scene loads. Instance creates a host object
 * on demand, and Awake keeps only the first copy. replaceSceneNoAds hides UI effects and
 * optionally waits. It then broadcasts EVENT_REPLACE_SCENE and hands the switch to a SceneLoading2
 * object that loads the named scene itself. When that loader is removed, a per-scene event is
 * sent.
 */
using UnityEngine;
using System.Collections;

public class MySceneManager : MonoBehaviour
{
    public const string HomeScene = "HomePage";
    public const string StoryScene = "StoryPage";
    public const string MapScene = "MapPage";
    public const string Training_RunScene = "Level1_Run";
    public const string Training_BicycleScene = "Level1_Bicycle";
    public const string Training_JumpScene = "Level1_Jump";
    public static string[] LevelScenes = new string[]{"Level1","Level2","Level3","Level4","Level5"};

    public static MySceneManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("[MySceneManager]");
                // AddComponent runs Awake immediately, which stores the new component in
                // m_instance, so later calls return it.
                return go.AddComponent<MySceneManager>();
            }
            return m_instance;
        }   
    }
    private static MySceneManager m_instance;

    public const string EVENT_REPLACE_SCENE = "event_replace_scene";

    void Awake()
    {
        if (m_instance != null)
        {
            // A second copy destroys itself, so only the first one survives.
            Destroy(gameObject);
            return;
        }
        m_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void replaceSceneNoAds(string nextScene, bool showLoading = true, float delay = 0)
    {
		Effect.DisAppearUI();
        // With no delay, the switch starts within this same call.
        if (delay > 0)
            StartCoroutine(delayReplaceScene(nextScene, showLoading, delay));
        else
            doReplaceScene(nextScene, showLoading);
    }

    IEnumerator delayReplaceScene(string nextScene, bool showLoading, float delay)
    {
        yield return new WaitForSeconds(delay);
        doReplaceScene(nextScene, showLoading);
    }

    void doReplaceScene(string nextScene, bool showLoading)
    {
        Messenger.DispatchEvent(EVENT_REPLACE_SCENE);
        GameObject loadingObj = Instantiate(Resources.Load<GameObject>("SceneLoading2"));
        var loading = loadingObj.GetComponent<SceneLoading2>();
        // The loader waits 0.5 seconds, loads nextScene automatically and shows its loading view
        // only when asked to.
        loading.delay = 0.5f;
        loading.isAutoLoad = true;
        loading.IsShowLoading = showLoading;
        loading.nextScene = nextScene;
        loading.StartCoroutine(loading.ShowLoading());
        loading.OnRemoved += () =>
        {
            EventHelper.sendEventByScene(nextScene);
        };
    }
}
