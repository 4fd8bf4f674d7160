/*
 * Turns pointer events on a GameObject into C# events that pass the object and the pointer data to
 * subscribers. Get reuses or adds one listener per object. A press with OnDown subscribers plays
 * the click sound, may run a squash-and-stretch tween, and raises OnDown only after it, ignoring
 * other presses until then.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;


/*
 * Unity事件监听器
 * Add this script to a GameObject and assign a callback to the OnClick event.
 */
public class EventTriggerListener : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler
{
    public delegate void VoidDelegate1(GameObject go, PointerEventData eventData);

    public event VoidDelegate1 OnClick;
    public event VoidDelegate1 OnDown;
    public event VoidDelegate1 OnEnter;
    public event VoidDelegate1 OnExit;
    public event VoidDelegate1 OnUp;
    public bool showEffect = true;
    /// <summary>
    /// Returns the listener already on go or adds one, so repeated calls share one component and
    /// its subscribers.
    /// </summary>
    static public EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
           OnClick(gameObject, eventData);
    }

    Vector3 m_originalScale = Vector3.zero;
    /// <summary>
    /// Cleared when a press starts and set again after OnDown fires; presses in between are
    /// dropped.
    /// </summary>
    bool m_clickEnbale = true;
    string m_clickSound = "UI/button";
    public string ClickSound
    {
        set
        {
            m_clickSound = value;
        }
    }
    /// <summary>
    /// Does nothing without OnDown subscribers, so objects using only other events get no sound or
    /// tween.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnDown != null)
        {
            if (!m_clickEnbale)
                return;
            m_clickEnbale = false;

            if (!m_clickSound.Equals(string.Empty))
                AudioManager.Instance.PlaySoundEffect(m_clickSound, 1f, 0f);

            if (showEffect)
            {
                // The resting scale is captured on the first animated press, so later presses that
                // start mid-tween scale from it rather than from the current size.
                if (m_originalScale == Vector3.zero)
                    m_originalScale = transform.localScale;

                Sequence s1 = DOTween.Sequence();
                // With an original x of 1 the width goes 0.7, 1.25, 0.9, 1 over 0.35 seconds;
                // OnDown fires and presses re-enable only when this completes.
                s1.Append(transform.DOScaleX(m_originalScale.x * 0.7f, 0.1f)).Append(transform.DOScaleX(m_originalScale.x * 1.25f, 0.1f)).Append(transform.DOScaleX(m_originalScale.x * 0.9f, 0.1f)).Append(transform.DOScaleX(m_originalScale.x * 1f, 0.05f)).Play().OnComplete(() =>
                {
                    OnDown(gameObject, eventData);
                    m_clickEnbale = true;
                }); ;



                Sequence s2 = DOTween.Sequence();
                // Runs alongside the x sequence in opposite phase, 1.25, 0.7, 1.1, 1, over the
                // same 0.35 seconds.
                s2.Append(transform.DOScaleY(m_originalScale.y * 1.25f, 0.1f)).Append(transform.DOScaleY(m_originalScale.y * 0.7f, 0.1f)).Append(transform.DOScaleY(m_originalScale.y * 1.1f, 0.1f)).Append(transform.DOScaleY(m_originalScale.y * 1f, 0.05f)).Play();
            }
            else
            {
                OnDown(gameObject, eventData);
                m_clickEnbale = true;
            }

        }

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (OnEnter != null)
            OnEnter(gameObject, eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (OnExit != null)
            OnExit(gameObject, eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (OnUp != null)
            OnUp(gameObject, eventData);
    }
}
