using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// "Drop the clothing on the character": the first enabled target under the tool's tip takes the
/// piece; the tool then stops dragging and goes back to its slot.
/// </summary>
public class CollisionReplaceTool : CollisionTriggerTool
{
    public event Action<CollisionReplaceTool, Collider2D> OnPastered;
    public event Action OnDragStart;

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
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
                paster(col);
                break;
            }
        }
    }

    private void paster(Collider2D col)
    {
        // Dragging stays off until ResetStatus, so the same piece is put on only once.
        SetDragEnable(false);
        m_drag.BackPosition();
        if (OnPastered != null)
        {
            OnPastered(this, col);
        }
    }
}
