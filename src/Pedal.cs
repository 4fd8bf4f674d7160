/*
 * A clickable pedal. When allowed, a click plays a sound, raises OnClickPedal, shrinks the pedal
 * to 95 percent for 0.15 seconds and then waits another 0.15 seconds before it accepts the next
 * click. ClickEnable is set from outside, for example by TrainingRunUI to make two pedals
 * alternate. m_isClick blocks repeat clicks during the 0.3 second cycle.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
public class Pedal : MonoBehaviour {

    private bool m_isClick;

    public event Action OnClickPedal;

    private bool m_clickEnable = true;

    public bool ClickEnable {
        get {
            return m_clickEnable;
        }
        set {
            m_clickEnable = value;
        }
    }

    private Vector3 m_originalScale;

	// Use this for initialization
	void Start () {
        m_originalScale = transform.localScale;
        clickReady();
    }



    void clickReady() {
        m_isClick = false;
    }

    public void OnClickBtn() {
        if (!m_clickEnable) {
            return;
        }

        if (m_isClick) {
            return;
        }

        // This is set before the coroutine starts, so a second click within 0.3 seconds returns
        // early.
        m_isClick = true;
        StartCoroutine(clickPedal());
    }

    IEnumerator clickPedal() {
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        if (OnClickPedal!=null )
        {
            OnClickPedal();
        }
        // The scale is taken from the value saved in Start, so repeated presses never compound the
        // shrink.
        transform.localScale = m_originalScale * 0.95f;
        yield return new WaitForSeconds(0.15f);
        transform.localScale = m_originalScale * 1;

        yield return new WaitForSeconds(0.15f);
        clickReady();
    }

}
