/*
 * Pops pustules with a needle. Hovering pops the first enabled NeedClear pustule found. Once the
 * number popped reaches the NeedClear total counted in Start, the tool is disabled and sent back.
 * When that return tween ends, spaUI shows the paster step, but only for the drag on which success
 * happened.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NeedleTool : CollisionTriggerTool
{
    public SpaUI spaUI;

    private int m_totalCount = 0;
    private int m_pustuleCount = 0;
    private bool m_success = false;
    private bool m_checkSuccess = true;   // 防止第二次成功后出现

    protected override void Start()
    {
        base.Start();
        // Total counts the NeedClear pustules only, the ones the needle can pop.
        foreach (Collider2D col in colliders)
        {
            Pustule pustule = col.transform.GetComponent<Pustule>();
            if (pustule != null && pustule.pustuleType == Pustule.PustuleType.NeedClear)
            {
                m_totalCount++;
            }
        }
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        // Only the first enabled hovered collider is handled per call, so one hover pops at most
        // one pustule.
        foreach(Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                brokenPustule(col);
                break;
            }
        }
    }

    public override void showIndicators()
    {
        foreach (Collider2D col in colliders)
        {
            Pustule pustule = col.transform.GetComponent<Pustule>();
            if (pustule != null && pustule.pustuleType == Pustule.PustuleType.NeedClear)
            {
                showIndicator(col);
            }                
        }
    }

    private void brokenPustule(Collider2D col)
    {
        Pustule pustule = col.transform.GetComponent<Pustule>();
        if (pustule == null || pustule.pustuleType != Pustule.PustuleType.NeedClear)
            return;

        AudioManager.Instance.PlaySoundEffect("Spa/ouch");
        AudioManager.Instance.PlaySoundEffect("Spa/squeeze");

        spaUI.OnBrokenPustule();
        pustule.broken();
        removeIndicator(col.gameObject.name);

        m_pustuleCount++;
        if (m_pustuleCount >= m_totalCount)
        {
            // Drag and touch stay off until OnDragToolTweenOver turns them back on after the tool
            // returns.
            SetDragEnable(false);
            SetTouchEnable(false);
            m_drag.BackPosition();
            m_success = true;
        }
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        // A drag that starts after success was already reached sets m_checkSuccess to false, so
        // returning from that drag does not show the paster again.
        m_checkSuccess = m_success ? false : true;
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);
        SetDragEnable(true);
        SetTouchEnable(true);
        if (m_checkSuccess && m_success)
        {
            spaUI.showPaster();
        }
    }

    public override void ResetStatus()
    {
        base.ResetStatus();
        m_pustuleCount = 0;
        m_checkSuccess = true;
        m_success = false;

        // Every pustule is reset here, not only the NeedClear ones counted in Start.
        foreach (Collider2D col in colliders)
        {
            Pustule pustule = col.transform.GetComponent<Pustule>();
            if (pustule != null)
            {
                pustule.reset();
            }
        }
    }
}
