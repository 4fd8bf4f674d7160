using System;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 公共按钮控制
/// </summary>
public class PublicBtnListController : MonoBehaviour
{

    /// <summary>
    /// 回到退出
    /// </summary>
    public event Action OnQuit;

    /// <summary>
    /// 声音
    /// </summary>
    private Transform m_soundBtn;

    /// <summary>
    /// 协程
    /// </summary>
    private Coroutine m_soundCoroutine;

    /// <summary>
    /// 点击有效性
    /// </summary>
    private bool m_clickEnable = true;

    /// <summary>
    /// 开始
    /// </summary>
    void Start ()
	{
	    m_soundBtn = transform.Find("btn_sound");

        //默认值
        m_soundBtn.GetComponent<Toggle>().isOn = GameData.Instance.AudioOn?false:true;
       

        EventTriggerListener.Get(transform.Find("btn_shop").gameObject).OnDown += (go, eventData) => { clickShop(); };
	    EventTriggerListener.Get(transform.Find("btn_home").gameObject).OnDown += (go, eventData) => { clickOutdoor(); };

        EventTriggerListener.Get(m_soundBtn.gameObject).OnDown += (go, eventData) => { clickSound(); };

        EventTriggerListener.Get(transform.Find("btn_photo").gameObject).OnDown += (go, eventData) => { clickPhoto(); };
    }

    /// <summary>
    /// 点击商店按钮
    /// </summary>
    private void clickShop()
    {
        ShopController.ShowShop(GameObject.Find("/Canvas").transform);


    }

    /// <summary>
    /// 返回Outdoor
    /// </summary>
    private void clickOutdoor()
    {
        // Nothing happens if no listener is attached to OnQuit.
        if (m_clickEnable && OnQuit != null)
        {
            OnQuit();
        }
    }

    private void clickSound()
    {
        // OnDown comes after the press bounce, when the tap has flipped the toggle (on means muted),
        // so this is the state after the tap: true means sound on.
        bool isOn = !m_soundBtn.GetComponent<Toggle>().isOn;
        // A pending mute from an earlier tap is cancelled so fast taps leave only the latest
        // choice.
        if (m_soundCoroutine != null)
        {
            StopCoroutine(m_soundCoroutine);
            m_soundCoroutine = null;
        }

        if (isOn)
        {
            // Turning sound on applies at once so the click sound can be heard.
            AudioManager.Instance.OnAudioChange(isOn);
            AudioManager.Instance.PlaySoundEffect("UI/button", 1, 0);
        }
        else
        {

            // Muting waits 0.5 seconds, letting the click sound finish first.
            m_soundCoroutine = StartCoroutine(delayChangeSound(isOn));

        }
    }

    IEnumerator delayChangeSound(bool isOn)
    {

        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.OnAudioChange(isOn);
    }


    /// <summary>
    /// 截屏分享
    /// </summary>
    private void clickPhoto()
    {
        AudioManager.Instance.PlaySoundEffect("UI/camera4", 1, 0);
        RectTransform prefab = Resources.Load<RectTransform>("ScreenShotPopUp");
        if (prefab)
        {
            Transform popUp = Instantiate(prefab);
            popUp.SetParent(GameObject.Find("/Canvas").transform,false);
        }
    }

}
