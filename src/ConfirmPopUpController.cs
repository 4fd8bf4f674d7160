/*
 * A yes/no confirm popup that reports the choice only after its closing effect ends. CreateAlert
 * instantiates the prefab under the root Canvas, and Show sets the text and subscribes the
 * callback. Start wires the two buttons, hooks the disappear-end event and registers with
 * PopUpManager. Each button stores its result in m_result and calls Close, which turns the
 * component off so repeated presses are ignored. When the disappear effect finishes, the stored
 * result is passed to every subscribed callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 确认弹窗
/// </summary>
public class ConfirmPopUpController : SoundView
{
 /// <summary>
    /// 显示提示信息
    /// </summary>
    public Text txtInfo;


       /// <summary>
    /// 回调函数
    /// </summary>
    public event Action<bool> OnCallBack;

    /// <summary>
    /// 选择结果
    /// </summary>
    private bool m_result;


    /// <summary>
    /// 界面特效
    /// </summary>
    private ViewEffect m_viewEffect;

    /// <summary>
    /// 启动
    /// </summary>
    void Start()
    {
        EventTriggerListener.Get(transform.FindChild("Content/btn_close").gameObject).OnDown += (go, eventData) => { OnClickNO(); };
        EventTriggerListener.Get(transform.FindChild("Content/btn_yes").gameObject).OnDown += (go, eventData) => { OnClickYES(); };

        //动画
        m_viewEffect = GetComponent<ViewEffect>();

        // The callback waits for the end of the disappear effect, not the click, and reads the
        // m_result set by whichever button was pressed. The btn_close button yields false.
        m_viewEffect.OnDisAppearEnd += () => {

            if(OnCallBack!=null)
            {
                OnCallBack(m_result);
            }
        };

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
    /// 显示
    /// </summary>
    /// <param name="info"></param>
    public void Show(string  info,Action<bool> callBack)
    {
        txtInfo.text = info;

        // Uses += so each Show call adds another callback, and all of them receive the same
        // result.
        OnCallBack += callBack;
    }

    /// <summary>
    /// 点击Yes
    /// </summary>
    private void OnClickYES()
    {
        if (enabled)
        {
            m_result = true;
            Close();
        }
    }

    /// <summary>
    ///点击NO
    /// </summary>
    private void OnClickNO()
    {
        if (enabled)
        {
            m_result = false;
            Close();
        }
    }

    /// <summary>
    /// 点击关闭
    /// </summary>
    private void OnClickClose()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button", 1, 0);
            m_result = false;
            Close();
        }
    }

    /// <summary>
    /// 界面关闭
    /// </summary>
    private void Close()
    {
        playCloseSound();
       
        // Clearing enabled is what blocks the other button, since both handlers check it first.
        enabled = false;
        m_viewEffect.disAppear();
    }


    /// <summary>
    /// 创建提示信息
    /// </summary>
    public static ConfirmPopUpController CreateAlert()
    {
        RectTransform rectUnit = Resources.Load<RectTransform>("ConfirmPopUp");
        if (rectUnit)
        {
            RectTransform newRect = GameObject.Instantiate<RectTransform>(rectUnit);
            newRect.SetParent(GameObject.Find("/Canvas").transform);
            newRect.localScale = Vector3.one;
            newRect.localPosition = Vector3.zero;

            return newRect.GetComponent<ConfirmPopUpController>();
        }

        return null;
    }

 

  
}
