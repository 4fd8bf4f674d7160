/*
 * Holds one level button's state. It shows the lock or unlock sprite on its Image and pops a
 * bubble that grows, stays and shrinks away. keyPointIndex links the button to a character key
 * point.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelInfo : MonoBehaviour
{
    public int levelId = 0;

    public Sprite lockSprite = null;
    public Sprite unlockSprite = null;

    public Transform bubble = null;

    public int keyPointIndex = -1;

    private bool m_locked = true;

    public bool Locked{
        get{
            return m_locked;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    public void showLocked(bool islock){
        m_locked = islock;

        GetComponent<Image>().sprite = m_locked ? lockSprite : unlockSprite;
    }

    public void showBubble(){
        // While a bubble is showing, more taps do not restart it.
        if (bubble.gameObject.activeSelf)
        {
            return;
        }

        bubble.gameObject.SetActive(true);
        bubble.localScale = Vector3.zero;
        // The bubble grows over 0.5 s, holds for 1 s, shrinks over 0.5 s and then hides, about 2 s
        // in total.
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(bubble.DOScale(Vector3.one, 0.5f));
        mySequence.Append(bubble.DOScale(Vector3.zero, 0.5f).SetDelay(1f));

        mySequence.Play().OnComplete(() =>
            {
                bubble.gameObject.SetActive(false);
            }
        );
    }
}
