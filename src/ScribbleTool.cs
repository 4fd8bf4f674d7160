/*
 * Draws on one painter canvas with the dragged tool and fades the drawing away on reset. Drag
 * begin sets up the canvas on first use, reapplies pen and brush settings and turns eraser mode
 * off. Drag moves draw at the trigger's screen position, and drag end closes the stroke.
 * ResetStatus starts FadeOutPaintCanvas; m_fadeCoroutine and m_fading let a new drag or another
 * reset interrupt a running fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ScribbleTool : BaseTool
{
    [Space][Header("Scribble Tool")]
    public RenderTexturePainter painterCanvas;
    public Texture2D penTex;
    public Texture2D sourceTex;
    public string sourceTexPath;
    public float penScale = 1;
    /// <summary>
    /// The last fade started by ResetStatus, kept so it can be stopped.
    /// </summary>
    private Coroutine m_fadeCoroutine;
    /// <summary>
    /// True only while the fade loop runs, so OnDragToolBegin knows whether a fade must be stopped.
    /// </summary>
    private bool m_fading;

    protected override void Start()
    {
        base.Start();
      
    }

    protected IEnumerator FadeOutPaintCanvas()
    {
        if(painterCanvas.isInited)
        {
            m_fading = true;
            // i advances by two per pass, once in the body and once in the loop header. Alpha
            // therefore steps 1, 0.98, 0.96 ... 0.02 over 50 frames before Dispose.
            for (int i = 0; i < 100; i++)
            {
                painterCanvas.SetCanvasAlpha(1-i*0.01f);
                yield return new WaitForEndOfFrame();
                i+=1;
            }
            painterCanvas.Dispose();
            m_fading = false;
        }

        
    }

    public override void ResetStatus()
    {
        base.ResetStatus();
        // Stopping the previous fade first keeps two fades from running on the same canvas.
        if (m_fadeCoroutine != null)
            StopCoroutine(m_fadeCoroutine);
        m_fadeCoroutine = StartCoroutine(FadeOutPaintCanvas());
    }
    
    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (m_fading)
        {
            // A reset still fading: its drawing goes now, so the new drag paints on a fresh canvas.
            StopCoroutine(m_fadeCoroutine);
            m_fading = false;
            painterCanvas.Dispose();
        }
        if (sourceTex == null)
        {
            // Stored back into sourceTex, so the cache is read only while no texture is set.
            sourceTex = BasePageManager.cacheTexture2D[sourceTexPath];
        }

        if (!painterCanvas.isInited)
        {
            painterCanvas.sourceTex = sourceTex;
            painterCanvas.brushScale = penScale;
            painterCanvas.penTex = penTex;
            painterCanvas.isEraser = false;
            painterCanvas.Init();
        }
        else
        {
            // An already initialised canvas only has its source texture swapped.
            painterCanvas.SetSourceTexture(sourceTex);
        }
        // Pen and scale are applied on every begin, so they also reach a canvas that was already
        // initialised; penTex is assigned as is, with no fallback.
        painterCanvas.brushScale = penScale;
        painterCanvas.penTex = penTex;
        painterCanvas.SetIsEraser(false);
        m_OnToolStart();
    }

    protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        Transform trigger = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
        painterCanvas.Drawing(Camera.main.WorldToScreenPoint(trigger.position), null);
        
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        painterCanvas.EndDraw();
        m_OnToolEnd();
    }
}
