/*
 * Erases directly on existing painter canvases during a drag. At drag begin every initialised
 * painter switches to eraser mode with this tool's pen and scale; drag moves erase at the
 * trigger's screen position, and drag end closes each stroke. Painters that are not initialised
 * are skipped throughout. The shower particle plays from drag begin until the drag's tween-over
 * callback.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScribbleCleanTool : BaseTool
{
    [Space][Header("Scribble Clean Tool")]
    public ParticleSystem showerParticle;
    public RenderTexturePainter[] painterCanvas;
    public Texture2D penTex;
    public float penScale = 1;

    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (showerParticle)
        {
            showerParticle.Play();
        }

        foreach (RenderTexturePainter painter in painterCanvas)
        {
            if (painter.isInited)
            {
                // Keeps the painter's own pen texture when this tool has none.
                painter.penTex = penTex != null ? penTex : painter.penTex;
                painter.brushScale = penScale;
                painter.SetIsEraser(true);
            }
        }
        m_OnToolStart();
    }

    protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        foreach (RenderTexturePainter painter in painterCanvas)
        {
            if (painter.isInited)
            {
                // triggerPos is used when set; otherwise the dragged object's position is the
                // brush point.
                Transform trigger = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
                painter.Drawing(Camera.main.WorldToScreenPoint(trigger.position), null);
            }
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        foreach (RenderTexturePainter painter in painterCanvas)
        {
            if (painter.isInited)
            {
                painter.EndDraw();
            }
        }
        m_OnToolEnd();
    }
    
    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);
        if (showerParticle)
        {
            showerParticle.Stop();
        }
    }
}
