/*
 * When dragged over the first enabled collider, the tool turns off drag and touch, sends its drag
 * back at once, and asks MakeUpUI to open the glasses picker.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class GlassTool : CollisionTriggerTool
{

    public MakeUpUI makeUpUI;
    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {

        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                glassOnEye(col);
                // Only the first enabled collider counts; disabled ones are skipped.
                break;
            }
        }


    }
     
    void glassOnEye(Collider2D col)
    {
        removeIndicators();
        SetDragEnable(false);
        SetTouchEnable(false);
        m_drag.BackImmediate();

        makeUpUI.showGlasses();

    }
}
