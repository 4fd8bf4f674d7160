/*
 * Shows a rewarded video through PluginManager and turns its ad events into this object's OnReward
 * and OnFailed events, then destroys itself. OnEnable subscribes to the PluginManager events and
 * OnDisable unsubscribes, so the handlers stop once the object is destroyed. While a reward or
 * cross ad is shown, the game is paused by setting the time scale and AudioManager volume to zero.
 * Both are set back to one when the ad is removed, rewarded, or a cross ad fails.
 */
using System;
using UnityEngine;

/// <summary>
/// 看视频激励
/// </summary>
public class RewardAds : MonoBehaviour
{

    /// <summary>
    /// loading
    /// </summary>
    private SceneLoading2 m_adLoading;

    private float m_volume=1;


    /// <summary>
    /// 事件
    /// </summary>
    public event Action<string, int, bool> OnReward;
    /// <summary>
    /// 广告 加载失败
    /// </summary>
    public event Action<AdType> OnFailed;

    // Use this for initialization 
    void Start ()
	{
            //展示广告
            showAds();
	}

    /// <summary>
    /// 显示广告
    /// </summary>
    private void showAds()
    {
        
        // In the editor no ad is shown. A reward of one itemName, not skipped, is reported at once
        // and the view removes itself.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            OnAdsRewardHandler("itemName", 1, false);
            removeAdsView();
            return;
        }

       // When the plugin reports that nothing could be shown, the view is removed without firing
       // any event.
       bool adShown = PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady();
        //广播不能播放，移除RewardAds
        if (!adShown)
        {
            removeAdsView();
        }
    }

    /// <summary>
    /// 显示等待界面
    /// </summary>
    private void showLoading()
    {
        GameObject loadingObj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("SceneLoading2"));
        m_adLoading = loadingObj.GetComponent<SceneLoading2>();

        m_adLoading.OnLoadStart += delegate ()
        {
            // The current listener volume is saved before muting and put back when the loading
            // view is removed.
            m_volume = AudioListener.volume;
            AudioListener.volume = 0;


        };
        m_adLoading.OnRemoved+= delegate ()
        {

            AudioListener.volume = m_volume;


        };

        m_adLoading.StartCoroutine(m_adLoading.ShowLoading());
    }


    /// <summary>
    /// 绑定广告奖励回调方法
    /// </summary>
    void OnEnable()
    {
        PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
        PluginManager.Instance.OnAdsShowHandler += OnAdsShow;
        PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemove;
        PluginManager.Instance.OnAdsFailedHandler += OnAdsFailedHandler;
    }


    /// <summary>
    /// 解除广告奖励回调方法
    /// </summary>
    void OnDisable()
    {
        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShow;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemove;
        PluginManager.Instance.OnAdsFailedHandler -= OnAdsFailedHandler;
    }

    /// <summary>
    ///  广告奖励方法，如字段所要求格式的实现方法，奖励itemName 物品amount 个
    /// </summary>
    /// <param name="itemName"></param>
    /// <param name="amount"></param>
    /// <param name="isSkipped"> 是否是  因为网络不行 通过插屏完成的</param>
    void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        // The reward is passed on with isSkipped exactly as received, so subscribers decide what a
        // skipped reward earns.
        if (OnReward != null)
        {
            OnReward(itemName,amount,isSkipped);
        }

        resumeGame();

        //移除界面
        removeAdsView();

    }

    void OnAdsFailedHandler(AdType adType)
    {
        if (OnFailed != null)
        {
            OnFailed(adType);
        }

        // Only a failed cross ad ends the flow here. Any other failure just raises OnFailed and
        // keeps the view alive for a later event.
        if (adType == AdType.CrossAds)
        {
            resumeGame();
            //移除界面
            removeAdsView();
        }
    }



    void OnAdsShow(AdType adType)
    {
        if (adType == AdType.RewardAds || adType == AdType.CrossAds)
        {
            
            pauseGame();
        }

    }

    void OnAdsRemove(AdType adType)
    {
        if (adType == AdType.RewardAds || adType == AdType.CrossAds)
        {
            
            resumeGame();
        }

    }

    /// <summary>
    /// 暂停游戏
    /// </summary>
    void pauseGame()
    {
        // A time scale of zero halts time-scaled updates and tweens. resumeGame sets both values
        // back to fixed values of one.
        Time.timeScale = 0f;
        AudioManager.Instance.volume = 0;
    }

    /// <summary>
    /// 继续游戏
    /// </summary>
    void resumeGame()
    {
        Time.timeScale = 1f;
        AudioManager.Instance.volume = 1;
        
    }

    /// <summary>
    /// 移除loading
    /// </summary>
    void removeLoading()
    {
        if (m_adLoading != null)
        {
            m_adLoading.doRemoveLoading();
            m_adLoading = null;
        }

    }

     void removeAdsView()
    {
        Destroy(gameObject);
    }
}
