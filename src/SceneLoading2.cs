/*
 * A loading screen that survives scene changes and walks through show, load and remove stages,
 * firing an event at each. ShowLoading hides the canvas group, waits delay, optionally shows the
 * content for two seconds, fires OnLoadStart and, with isAutoLoad, chains into LoadScene.
 * LoadScene fires OnLoading, waits one second, loads nextScene asynchronously, unloads unused
 * assets, fires OnLoadEnd and then chains into RemoveLoading, which fades out and destroys the
 * object. Without isAutoLoad the caller drives each later step.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景加载界面
/// </summary>
public class SceneLoading2 : MonoBehaviour
{
    /// <summary>
    /// loading时tips显示
    /// </summary>
    public CanvasGroup group;

    /// <summary>
    /// loading时tips显示表现时间
    /// </summary>
    public float delay;


    /// <summary>
    /// loading时tips显示表现时间
    /// </summary>
    public float tweenTime = 0.5f;


    public bool IsShowLoading = true;


    /// <summary>
    /// 加载的场景名
    /// </summary>
    public string nextScene;


    /// <summary>
    /// 是否自动加载
    /// </summary>
    public bool isAutoLoad;

    public Transform loadingContent;

    public event Action OnLoadStart;
    public event Action OnLoading;
    public event Action OnLoadEnd;
    public event Action OnRemoved;

    /// <summary>
    /// 异步对象
    /// </summary>
    private AsyncOperation m_ao;

    /// <summary>
    /// 场景加载的异步对象
    /// </summary>
    public AsyncOperation asyncOperation
    {
        get
        {
            return m_ao;
        }
    }

    void Awake()
    {
        // Kept across scene loads so the screen stays visible while nextScene replaces the current
        // scene.
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        loadingContent.gameObject.SetActive(false);
    }


    // Update is called once per frame
    void Update()
    {
        // While a load is running, Update only logs progress and skips the IAP check below.
        if (m_ao != null)
        {
            print("Loading scene ..." + m_ao.progress);
            return;
        }
        // With a target scene set and no load in progress, the object destroys itself once
        // PluginManager reports isIap.
        if (!string.IsNullOrEmpty(nextScene) && PluginManager.Instance.isIap)
        {
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Loading表现。
    /// </summary>
    public IEnumerator ShowLoading()
    {
        group.alpha = 0;
        
        yield return new WaitForSeconds(delay);
        if (IsShowLoading)
        {
            group.alpha = 1;
            loadingContent.gameObject.SetActive(true);
            yield return new WaitForSeconds(2f);
        }



        if (OnLoadStart != null)
        {
            OnLoadStart();
        }

        //自动加载
        if (isAutoLoad)
        {
            StartCoroutine(LoadScene());
        }
    }

    /// <summary>
    /// 加载场景
    /// </summary>
    public IEnumerator LoadScene()
    {
        if (OnLoading != null)
        {
            OnLoading();
        }

        yield return new WaitForSeconds(1f);
        m_ao = SceneManager.LoadSceneAsync(nextScene);

        while (!m_ao.isDone)
        {
            yield return 0;
        }

        // Cleared after the load, so asyncOperation reads null and Update resumes its other check.
        m_ao = null;
        Resources.UnloadUnusedAssets();

        if (OnLoadEnd != null)
        {
            OnLoadEnd();
        }

        //移除loading
        if (isAutoLoad)
        {
            StartCoroutine(RemoveLoading());
        }

    }

    /// <summary>
    /// 移除界面
    /// </summary>
    public IEnumerator RemoveLoading()
    {
        // The fade starts after 0.2 seconds and lasts tweenTime. With the default 0.5, the screen
        // is gone about 0.7 seconds after the call.
        yield return group.DOFade(0, tweenTime).SetDelay(0.2f).WaitForCompletion();

        doRemoveLoading();
    }

    /// <summary>
    /// 移除loading
    /// </summary>
    public void doRemoveLoading()
    { 
        Destroy(gameObject);
        if (OnRemoved != null)
        {
            OnRemoved();
            // Handlers are dropped after one call, so OnRemoved fires at most once. Destroy takes
            // effect at the end of the frame, so the handlers still run on a live object.
            OnRemoved = null;
        }
    }
}
