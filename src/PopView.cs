using UnityEngine;
using System;
using DG.Tweening;

/// <summary>
/// Base of the in-level pop-up panels. show(startPos) grows the panel out of the world point of the
/// tool or collider that opened it; hide() shrinks it back there. Until the first show the panel is
/// kept at scale zero. show may be called right after Instantiate, before Start.
/// </summary>
public class PopView : MonoBehaviour
{
    private const float ShowTime = 0.4f;
    private const float HideTime = 0.3f;

    /// <summary>
    /// Played through AudioManager when the panel opens, if set.
    /// </summary>
    public string openSoundPath;

    public event Action OnShowEnd;
    /// <summary>
    /// Raised when closing starts; listeners read the panel's result here.
    /// </summary>
    public event Action OnClose;
    /// <summary>
    /// Raised when the closing animation has ended; listeners may destroy the panel here.
    /// </summary>
    public event Action OnCloseEnd;

    private bool m_isShow = false;
    private bool m_inited = false;
    private Vector3 m_showPos;
    private Vector3 m_showScale;
    private Vector3 m_startPos;

    public bool isShow
    {
        get { return m_isShow; }
    }

    void Awake()
    {
        init();
    }

    /// <summary>
    /// A panel not opened yet stays hidden; one already opened by show() is left as it is.
    /// </summary>
    protected virtual void Start()
    {
        init();
        if (!m_isShow)
        {
            transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// The panel's designed place and size are where it opens to.
    /// </summary>
    void init()
    {
        if (m_inited)
            return;

        m_inited = true;
        m_showPos = transform.localPosition;
        m_showScale = transform.localScale;
    }

    public virtual void show(Vector3 startPos)
    {
        init();
        m_isShow = true;
        m_startPos = startPos;

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (!string.IsNullOrEmpty(openSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(openSoundPath);
        }

        transform.DOKill();
        transform.position = startPos;
        transform.localScale = Vector3.zero;
        transform.DOLocalMove(m_showPos, ShowTime);
        transform.DOScale(m_showScale, ShowTime).SetEase(Ease.OutBack).OnComplete(() =>
        {
            if (OnShowEnd != null)
            {
                OnShowEnd();
            }
        });
    }

    /// <summary>
    /// Does nothing while the panel is not shown, so closing twice reports only once.
    /// </summary>
    public virtual void hide()
    {
        if (!m_isShow)
            return;

        m_isShow = false;
        if (OnClose != null)
        {
            OnClose();
        }

        transform.DOKill();
        transform.DOMove(m_startPos, HideTime);
        transform.DOScale(Vector3.zero, HideTime).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (OnCloseEnd != null)
            {
                OnCloseEnd();
            }
        });
    }
}
