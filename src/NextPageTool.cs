/*
 * On click, plays a short squash-and-stretch on the tool image and spawns the SceneLoading2 prefab
 * from Resources, set to load nextPageName automatically after a 0.75 second delay.
 */
using UnityEngine;
using DG.Tweening;


/// <summary>
/// 下一页工具
/// </summary>
public class NextPageTool : BaseTool
{
    [Header("Next Page")]
    [Space]
    public string nextPageName;    
    /// <summary>
    /// 是否有视频广告
    /// </summary>
    public bool hasAd;
    public AdType adType;

    protected override void OnClickTool()
    {
        if (enabled)
        {
            base.OnClickTool();
            // Turning the component off makes later clicks skip the body while it stays off.
            enabled = false;
            // Three steps of 0.2, 0.2 and 0.15 seconds end back at scale 1, about 0.55 seconds in
            // total.
            Sequence seque = DOTween.Sequence();
            seque.Append(tool_default_Image.transform.DOScale(new Vector3(1.05f, 0.9f, 1), 0.2f));
            seque.Append(tool_default_Image.transform.DOScale(new Vector3(0.9f, 1.1f, 1), 0.2f));
            seque.Append(tool_default_Image.transform.DOScale(new Vector3(1f, 1f, 1), 0.15f));
            seque.Play();

            GameObject loadingObj = GameObject.Instantiate(Resources.Load<GameObject>("SceneLoading2"));
            loadingObj.name = "[SceneLoading2]";
            SceneLoading2 loading = loadingObj.GetComponent<SceneLoading2>();
            loading.delay = 0.75f;
            loading.nextScene = nextPageName;
            loading.isAutoLoad = true;
            // The coroutine runs on the loading component, not on this tool.
            loading.StartCoroutine(loading.ShowLoading());
        }
    }
}
