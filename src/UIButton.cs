/*
 * Hides a button at zero scale in Start and remembers its authored scale. Each ShowUIButton
 * broadcast makes every enabled button pop up to toScale1 times that scale and settle back, each
 * after its own delay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UIButton : MonoBehaviour {
    public const string EVENT_UI_BUTTON_SHOW = "event_ui_button_show";
    public float delay = 0;
    public float toScale1 = 1.2f;
    private Vector3 m_localScale;

    public static void ShowUIButton()
    {
        Messenger.DispatchEvent(EVENT_UI_BUTTON_SHOW);
        AudioManager.Instance.PlaySoundEffect("UI/heart", 1f, 0.2f);
    }

    void OnEnable()
    {
        Messenger.AddListener(EVENT_UI_BUTTON_SHOW, OnButotnShow);
    }

    void OnDisable()
    {
        Messenger.RemoveListener(EVENT_UI_BUTTON_SHOW, OnButotnShow);
    }

    private void OnButotnShow()
    {
        // Killing the running tweens lets a repeated show restart from the current scale instead
        // of competing with an older tween.
        transform.DOKill();
        Sequence effectSeq = DOTween.Sequence();
        // For an authored scale of 1 with toScale1 at 1.2, the button grows to 1.2 over 0.5 s and
        // then returns to 1 over 0.2 s.
        effectSeq.Append(transform.DOScale(m_localScale * toScale1, 0.5f));
        effectSeq.Append(transform.DOScale(m_localScale, 0.2f));
        effectSeq.SetDelay(delay).Play().OnComplete(() =>
        {

        });
    }
	
	void Start () {
        m_localScale = transform.localScale;
        transform.localScale = Vector3.zero;
	}
}
