/*
 * A popup that shows one line of text with a single close button. CreateAlert instantiates the
 * prefab under the root Canvas and Show fills in the text. Start then wires the close button,
 * starts the appear effect and plays the open sound. Closing turns the component off and starts
 * the disappear effect, so later close presses are ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示信息弹窗
/// </summary>
public class AlertPopUp : SoundView
{

    /// <summary>
    /// 显示提示信息
    /// </summary>
    public Text txtInfo;

    /// <summary>
    /// 界面特效
    /// </summary>
    private ViewEffect m_viewEffect;

    /// <summary>
    /// 启动
    /// </summary>
    void Start()
    {
        EventTriggerListener.Get(transform.FindChild("Content/ButtonClose").gameObject).OnDown += (go, eventData) => { OnClickClose(); };

        m_viewEffect = GetComponent<ViewEffect>();
        // Start runs on a frame after instantiation, so a Show call made right after CreateAlert
        // sets the text before the view appears.
        m_viewEffect.delayShow(0.1f);

        playOpenSound();
    }

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="info"></param>
    public void Show(String info)
    {
        txtInfo.text = info;
    }

    /// <summary>
    /// 点击关闭
    /// </summary>
    public void OnClickClose()
    {
        // enabled doubles as a closed flag. It is cleared on the first close, so a second press
        // during the disappear effect does nothing.
        if (enabled)
        {
            playCloseSound();
            enabled = false;
            m_viewEffect.disAppear();
        }
    }


    /// <summary>
    /// 创建提示信息
    /// </summary>
    public static AlertPopUp CreateAlert()
    {
        // Returns null when the prefab cannot be loaded from Resources.
        RectTransform rectUnit = Resources.Load<RectTransform>("AlertPopUp");
        if (rectUnit)
        {
            RectTransform newRect = GameObject.Instantiate<RectTransform>(rectUnit);
            newRect.SetParent(GameObject.Find("/Canvas").transform);
            // Scale and position are reset after SetParent, because SetParent with its default
            // keeps the world placement and can leave a canvas-scaled local scale.
            newRect.localScale = Vector3.one;
            newRect.localPosition = Vector3.zero;

            return newRect.GetComponent<AlertPopUp>();
        }

        return null;
    }
}
