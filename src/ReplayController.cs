using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 重玩按钮控制
/// </summary>
public class ReplayController : MonoBehaviour
{
    /// <summary>
    /// 重玩事件
    /// </summary>
    public event Action OnClickReplay;

    private Sequence m_pulse;

	// Use this for initialization
	void Start ()
	{

        EventTriggerListener.Get(gameObject).OnDown += (go, eventData) => { replay(); };
    }

    /// <summary>
    /// 重开
    /// </summary>
    public void replay()
    {
        // Being active works as the enabled flag; the button hides itself so replay fires once per
        // showing.
        if (gameObject.activeSelf)
        {
            if (OnClickReplay != null)
            {
                OnClickReplay();
            }
            //音效
            AudioManager.Instance.PlaySoundEffect("UI/button36", 1, 0);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示重玩按钮
    /// </summary>
    public void showReplayBtn()
    {
        gameObject.SetActive(true);

        Vector3 pos = transform.position;
        // Starts at the bottom of the screen and slides up to local y 0.
        pos.y = Native2dScreenUtil.GetScreenBottomCenter().y;
        transform.position = pos;



        transform.DOLocalMoveY(0, 0.5f).OnComplete(() =>
        {

            // The last showing's pulse is killed, so pulses do not pile up.
            if (m_pulse != null)
            {
                m_pulse.Kill();
            }
            Sequence seq = m_pulse = DOTween.Sequence();
            Tweener tw1 = transform.DOScale(Vector3.one * 1.1f, 0.3f);
            Tweener tw2 = transform.DOScale(Vector3.one, 0.3f);
            seq.Append(tw1);
            seq.Append(tw2);
            // The pulse loops with no end, until the next showing.
            seq.SetLoops(-1);

        });


    }

}
