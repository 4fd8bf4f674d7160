/*
 * Opens popView where the dragged tool touches an enabled collider, ending the drag and hiding the
 * tool. When the view reports it has closed, the tool reappears and is finished if the view
 * succeeded.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PopViewTool : CollisionTriggerTool
{
    public ToolPopView popView;

    protected override void Start()
    {
        base.Start();
        // Subscribed in Start so that closing the view can reactivate this object.
        popView.OnClose += new System.Action(onViewClose);
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D c in hoverObjs)
        {
            if (c.enabled)
            {
                if (!popView.isShow)
                {
                    popView.show(c.transform.position);
                    m_drag.OnEndDrag(null);
                    gameObject.SetActive(false);
                }
                // Only the first enabled collider counts, even when the view is already showing.
                break;
            }
        }
    }

    void onViewClose()
    {
        gameObject.SetActive(true);

        if (popView.isSuccess())
        {
            finishTool();
        }
    }
}
