using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 音效按钮
/// </summary>

public class SoundBtnController : MonoBehaviour {

    /// <summary>
    /// 协程
    /// </summary>
    private Coroutine m_soundCoroutine;


    // Use this for initialization
    void Start () {

        // The handler runs after the press bounce, once the Toggle has flipped on click.
        EventTriggerListener.Get(gameObject).OnDown += (go, eventData) => { clickSound(); };

        //默认值
        GetComponent<Toggle>().isOn = GameData.Instance.AudioOn?false:true;
    }

    private void clickSound()
    {
        // The toggle is inverted: off means sound on, so this is the state after the tap.
        bool isOn = !GetComponent<Toggle>().isOn;
        // A pending mute is cancelled so the latest tap decides.
        if (m_soundCoroutine != null)
        {
            StopCoroutine(m_soundCoroutine);
            m_soundCoroutine = null;
        }

        if (isOn)
        {
            AudioManager.Instance.OnAudioChange(isOn);
            AudioManager.Instance.PlaySoundEffect("UI/button", 1, 0);
        }
        else
        {

            // Muting waits 0.5 seconds so the button sound is not cut off.
            m_soundCoroutine = StartCoroutine(delayChangeSound(isOn));

        }
    }

    IEnumerator delayChangeSound(bool isOn)
    {

        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.OnAudioChange(isOn);
    }
}
