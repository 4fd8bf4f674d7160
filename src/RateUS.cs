/*
 * A rate-us popup with cancel, close and ok buttons. ShowRateUS instantiates the prefab under the
 * given parent and subscribes an optional close callback. Start wires the buttons, plays the
 * appear effect and registers the view with PopUpManager, and OnDestroy unregisters it. All three
 * buttons funnel into clickAction, which accepts only the first press, asks the SDK for a rating
 * on ok, runs the callback and starts the disappear effect.
 */
using System;
using UnityEngine;

/// <summary>
/// 五星推广界面
/// </summary>
public class RateUS : SoundView
{

    /// <summary>
    /// 界面特效
    /// </summary>
    private ViewEffect m_viewEffect;

    //点击有效性
    private bool m_clickEnable = true;


    /// <summary>
    /// 回调函数
    /// </summary>
    public event Action OnCloseCallBack;


    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="callBack"></param>
    public static void ShowRateUS(Transform parent,Action callBack=null)
    {

        GameObject rateUS = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("list_rateUS"));
        rateUS.transform.SetParent(parent, false);

        // The callback is attached here, before Start, which runs on a later frame than the
        // instantiation.
        if(callBack!=null)
        {
            RateUS controller = rateUS.GetComponent<RateUS>();
            controller.OnCloseCallBack += callBack;
        }
    }
    // Use this for initialization
    void Start ()
	{

        //设置
        EventTriggerListener.Get(transform.FindChild("content/btn_cancel").gameObject).OnDown += (go, eventData) => { OnClickCancel();};
        EventTriggerListener.Get(transform.FindChild("content/btn_close").gameObject).OnDown += (go, eventData) => { OnClickCancel(); };
		EventTriggerListener.Get(transform.FindChild("content/btn_ok").gameObject).OnDown += (go, eventData) => { OnClickOk(); };

		//动画
		m_viewEffect = GetComponent<ViewEffect>();
		m_viewEffect.delayShow(0.1f);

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
    /// 点击cancel按钮
    /// </summary>
    public void OnClickCancel()
    {
        clickAction(0);
    }

    /// <summary>
    /// 点击ok按钮
    /// </summary>
    public void OnClickOk()
    {
        clickAction(1);
    }

    /// <summary>
    /// actionType 0 means cancel or close and 1 means ok. m_clickEnable is never set back to true,
    /// so the popup handles one press in its lifetime.
    /// </summary>
    private void clickAction(int actionType)
    {
        if (!m_clickEnable){
            return;

        }
        m_clickEnable = false;

        if (actionType == 1)
        {
            PluginManager.Instance.internalSDk.rateUs();
        }
        // The callback runs immediately for both choices, before the disappear effect starts.
        if(OnCloseCallBack!=null)
        {
            OnCloseCallBack();
        }

        close();

        
    }

    /// <summary>
    /// 界面关闭
    /// </summary>
    private void close()
    {
		playCloseSound();

        m_viewEffect.disAppear();
    }


}
