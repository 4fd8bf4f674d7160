using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// "Drag the item into the zone": reports once each time the tool's tip enters one of its
/// target colliders (the shopping bag).
/// </summary>
public class CollisionEnterTool : CollisionTriggerTool
{
    public event Action<CollisionEnterTool> OnEnterZone;
    public event Action OnDragStart;

    private bool m_inZone = false;

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        m_inZone = false;
        if (OnDragStart != null)
        {
            OnDragStart();
        }
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                // Only the moment of entering counts; staying inside does not report again.
                if (!m_inZone)
                {
                    m_inZone = true;
                    if (OnEnterZone != null)
                    {
                        OnEnterZone(this);
                    }
                }
                return;
            }
        }
        m_inZone = false;
    }

    protected override void OnToolHoverOut()
    {
        m_inZone = false;
    }
}
