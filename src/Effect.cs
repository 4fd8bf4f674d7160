/*
 * Base class for UI effects: subclasses override show and disAppear and call showEnd or
 * disAppearEnd to raise the matching events. While enabled, each instance listens for a global
 * message, so DisAppearUI makes every enabled Effect whose showDisAppearEffect is true run its
 * disappear after disappearDelay.
 */
using UnityEngine;
using System.Collections;

public class Effect : MonoBehaviour
{
    public const string EVENT_UI_DISAPPEAR_EFFECT = "event_ui_disappear_effect";

    public Transform effectTarget;

    public float delay;
    public float disappearDelay;

    public bool autoShow = true;
    public bool showDisAppearEffect = true;

    public event System.Action OnShowEnd;
    public event System.Action OnDisAppearEnd;

    /// <summary>
    /// Subclasses that override OnEnable or OnDisable must call the base method, or the listener is
    /// never added or never removed.
    /// </summary>
    protected virtual void OnEnable()
    {
        Messenger.AddListener(Effect.EVENT_UI_DISAPPEAR_EFFECT, OnDisAppear);
    }

    protected virtual void OnDisable()
    {
        Messenger.RemoveListener(Effect.EVENT_UI_DISAPPEAR_EFFECT, OnDisAppear);
    }

    public static void DisAppearUI()
    {
        Messenger.DispatchEvent(Effect.EVENT_UI_DISAPPEAR_EFFECT);
    }

    void OnDisAppear()
    {
        if (!showDisAppearEffect)
        {
            return;
        }

        delayDisAppear(disappearDelay);
    }

    protected virtual void Start()
    {

    }

    public virtual void show()
    {

    }

    /// <summary>
    /// Delays of 0.01 s or less run show at once in the same frame; longer ones wait in a
    /// coroutine, so 0.5 runs show half a second later.
    /// </summary>
    public void delayShow(float time)
    {
        if (time > 0.01)
        {
            StartCoroutine(doDelayShow(time));
        }
        else
        {
            show();
        }
    }

    IEnumerator doDelayShow(float time)
    {
        yield return new WaitForSeconds(time);
        show();
    }

    public virtual void disAppear()
    {

    }

    public void delayDisAppear(float time)
    {
        if (time > 0.01)
        {
            StartCoroutine(doDelayDisAppear(time));
        }
        else
        {
            disAppear();
        }
    }

    IEnumerator doDelayDisAppear(float time)
    {
        yield return new WaitForSeconds(time);
        disAppear();
    }

    protected void showEnd()
    {
        if (OnShowEnd != null)
        {
            OnShowEnd();
        }
    }

    protected void disAppearEnd()
    {
        if (OnDisAppearEnd != null)
        {
            OnDisAppearEnd();
        }
    }
}
