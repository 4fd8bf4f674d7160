/*
 * Starting a drag raises OnDragUmbrella. Hovering over the first enabled collider disables and
 * hides the tool and calls bodyCreamView.openUmbrella. showDragTips bounces the tool image as a
 * hint.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UmbrellaTool : CollisionTriggerTool 
{
    public BodyCreamView bodyCreamView;

    public event System.Action OnDragUmbrella;

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (OnDragUmbrella != null)
        {
            OnDragUmbrella();
        }
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                openUmbrella(col);
                break;
            }
        }
    }

    private void openUmbrella(Collider2D col)
    {
        SetDragEnable(false);
        SetTouchEnable(false);
        // The tool snaps back before it is deactivated, so it sits at its home position if shown
        // again.
        m_drag.BackImmediate();

        gameObject.SetActive(false);
        bodyCreamView.openUmbrella();
        removeIndicators();
    }

    public void showDragTips()
    {
        Sequence tweenSequence = DOTween.Sequence();

        // Bounces relative to the cached default y: up 40, back down, up 20, back down. Each step
        // takes 0.1 s, 0.4 s in all.
        float oriY = m_cacheDefaultPos.y;
        float offset = 40;
        tweenSequence.Append(tool_default_Image.rectTransform.DOLocalMoveY(oriY + offset, 0.1f));
        tweenSequence.Append(tool_default_Image.rectTransform.DOLocalMoveY(oriY, 0.1f));
        tweenSequence.Append(tool_default_Image.rectTransform.DOLocalMoveY(oriY + offset / 2, 0.1f));
        tweenSequence.Append(tool_default_Image.rectTransform.DOLocalMoveY(oriY, 0.1f));
        tweenSequence.Play();
    }
}
