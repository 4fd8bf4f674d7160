/*
 * A popup that unlocks something either through a rewarded video or by sending the player to the
 * shop. Start wires whichever of the close, shop and video buttons are assigned, plays the appear
 * effect and registers with PopUpManager. The video path creates a RewardAds view and listens to
 * its OnReward. A reward that was not skipped raises unlockAction with true, and any reward closes
 * this popup. The shop path opens the shop and destroys this popup at once.
 */
using UnityEngine;
using System;

/// <summary>
/// 通过视频解锁
/// </summary>
public class UnlockByVideo : SoundView
{


    /// <summary>
    /// 事件
    /// </summary>
    public event Action<bool> unlockAction;



    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Transform closeBtn;

    /// <summary>
    /// 商店按钮
    /// </summary>
    public Transform shopBtn;


    /// <summary>
    /// 视频按钮
    /// </summary>
    public Transform videoBtn;


    /// <summary>
    /// 特效
    /// </summary>
    private ViewEffect m_viewEffect;


	/// <summary>
	/// 点击有效性
	/// </summary>
	private bool m_clickEnable = true;

    /// <summary>
    /// 开始
    /// </summary>
    private void Start()
    {

        //均事件
        if (closeBtn != null)
        {
            EventTriggerListener.Get(closeBtn.gameObject).OnDown += (go, eventData) => { OnClickClose(); };
        }

        if (shopBtn != null)
        {
            EventTriggerListener.Get(shopBtn.gameObject).OnDown += (go, eventData) => { OnClikGoShop(); };
        }

        if (videoBtn != null)
        {
            EventTriggerListener.Get(videoBtn.gameObject).OnDown += (go, eventData) => { OnClikWatchVideo(); };
        }


        //特效
        m_viewEffect = GetComponent<ViewEffect>();
        m_viewEffect.delayShow(0.1f);

        //声音
        playOpenSound();

        //加入popUpManager
        PopUpManager.Instance.addView(transform);
    }

    /// <summary>
    /// 消失时
    /// </summary>
    void OnDestroy()
    {
        //移出popUpManager
        PopUpManager.Instance.removeView(transform);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void OnClickClose()
    {
	    // Only the first close press is taken, because m_clickEnable never returns to true.
	    if (!m_clickEnable){
	        return;
	    }
	    m_clickEnable = false;
	    
        playCloseSound();
        m_viewEffect.disAppear();

    }

    /// <summary>
    /// 看视频
    /// </summary>
    public void OnClikWatchVideo()
    {
        //网络不正常
        if (!PluginManager.netAvailable)
        {
            // Without network an alert is shown and no ad view is created.
            AlertPopUp alert = AlertPopUp.CreateAlert();
            alert.Show("Please check your internet & try again later.");
            return;
        }


        RectTransform prefab = Resources.Load<RectTransform>("RewardAds");
        if (prefab)
        {
            Transform adsView = Instantiate(prefab);
            // The handler is attached before the ad view's Start, which shows the ad, runs on a
            // later frame, so an immediate reward is not missed.
            RewardAds rewardAds = adsView.GetComponent<RewardAds>();
            //绑定事件
            rewardAds.OnReward += OnReward;
            adsView.SetParent(GameObject.Find("/Canvas").transform, false);
        }
    }

    /// <summary>
    /// 去商店
    /// </summary>
    public void OnClikGoShop()
    {


        //打开商店
        ShopController.ShowShop(GameObject.Find("/Canvas").transform);

        //关闭
        Destroy(gameObject);



    }


    /// <summary>
    /// 视频回调
    /// </summary>
    /// <param name="itemName"></param>
    /// <param name="amount"></param>
    /// <param name="isSkipped"></param>
    void OnReward(string itemName, int amount, bool isSkipped)
    {

        // A skipped reward still closes this popup but unlocks nothing, so unlockAction only ever
        // receives true.
        if(!isSkipped)
        {
            if(unlockAction != null)
            {
                unlockAction(true);
            }
        }


        //关闭自己
        Destroy(gameObject);


    }
}
