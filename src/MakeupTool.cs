/*
 * Paints makeup onto a painter canvas through a temporary scribble painter. On first use, drag
 * begin initialises the main canvas, taking its source from sourceTex or, when that is unset, from
 * BasePageManager.cacheTexture2D by sourceTexPath. It then builds the temporary painter over the
 * canvas. Each drag move draws the stroke on the temporary painter, stamps that painter's render
 * texture onto the main canvas with the temporary painter's material, and resets the temporary
 * painter. Drag end finishes and destroys the temporary painter.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MakeupTool : BaseTool
{
    [Space][Header("Makeup Tool")]
    public RenderTexturePainter painterCanvas;
    public Texture2D penTex;
    public Texture2D sourceTex;
    public string sourceTexPath;
    /// <summary>
    /// Set only between OnDragToolBegin and OnDragToolEnd; null otherwise.
    /// </summary>
    protected RenderTexturePainter m_tempPainterCanvas;
    public float penScale = 1;

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        // Initialisation happens only while the canvas is not yet initialised. Later drags reuse
        // the canvas and only reset pen colour, canvas colour and eraser mode below.
        if (!painterCanvas.isInited)
        {
            if (sourceTex)
            {
                painterCanvas.sourceTex = sourceTex;
            }
            else
            {
                painterCanvas.sourceTex = BasePageManager.cacheTexture2D[sourceTexPath];                
            }

            //设置画在透明画布上，该画布复制与原图一样的大小
            if (painterCanvas.paintType == RenderTexturePainter.PaintType.Makeup)
            {
                // The blank texture replaces the source chosen above; only its width and height
                // carry over.
                Texture2D targetTex2D = new Texture2D(painterCanvas.sourceTex.width, painterCanvas.sourceTex.height, TextureFormat.ARGB32, false);
                painterCanvas.sourceTex = targetTex2D;    
            }

            painterCanvas.isEraser = false;
            painterCanvas.Init();
        }
        
        painterCanvas.SetPenColor(Color.white);
        painterCanvas.SetCanvasColor(Color.white);
        painterCanvas.SetIsEraser(false);
        // A new temporary painter is made on every drag begin and destroyed in OnDragToolEnd.
        CreateTempPainter();
        m_OnToolStart();
    }

    protected virtual void CreateTempPainter()
    {
        GameObject tempCanvasObj = new GameObject("temp paint canvas");
        m_tempPainterCanvas = tempCanvasObj.AddComponent<RenderTexturePainter>();
        m_tempPainterCanvas.sortingLayer = painterCanvas.sortingLayer;
        m_tempPainterCanvas.sortingOrder = painterCanvas.sortingOrder;
        m_tempPainterCanvas.useSourceTexSize = false;
        m_tempPainterCanvas.canvasWidth = painterCanvas.canvasWidth;
        m_tempPainterCanvas.canvasHeight = painterCanvas.canvasHeight;
        m_tempPainterCanvas.paintShader = painterCanvas.paintShader;
        m_tempPainterCanvas.scribbleShader = painterCanvas.scribbleShader;
        m_tempPainterCanvas.paintType = RenderTexturePainter.PaintType.Scribble;

        if (sourceTex)
        {
            m_tempPainterCanvas.sourceTex = sourceTex;
        }
        else
        {
            m_tempPainterCanvas.sourceTex = BasePageManager.cacheTexture2D[sourceTexPath];
        }
        m_tempPainterCanvas.penTex = penTex != null ? penTex : painterCanvas.penTex;
        m_tempPainterCanvas.brushScale = penScale;
        m_tempPainterCanvas.isAutoInit = false;
        m_tempPainterCanvas.isAutoDestroy = true;
        m_tempPainterCanvas.transform.parent = painterCanvas.transform.parent;
        // Placed 0.001 lower on local z than the main canvas, with the same parent, scale and
        // rotation.
        m_tempPainterCanvas.transform.localPosition = painterCanvas.transform.localPosition + new Vector3(0, 0, -0.001f);
        m_tempPainterCanvas.transform.localScale = painterCanvas.transform.localScale;
        m_tempPainterCanvas.transform.localRotation = painterCanvas.transform.localRotation;
        // isAutoInit is false, so Init is called here once every field has been set.
        m_tempPainterCanvas.Init();
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        Transform trigger = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
        // Order matters: the new stroke is drawn on the temporary painter, copied onto the main
        // canvas at the temporary painter's screen position, and then the temporary painter is
        // reset for the next move.
        m_tempPainterCanvas.Drawing(Camera.main.WorldToScreenPoint(trigger.position), null);
        painterCanvas.ClickDraw(Camera.main.WorldToScreenPoint(m_tempPainterCanvas.transform.position), Camera.main, m_tempPainterCanvas.renderTexture, m_tempPainterCanvas.canvasMat, null);
        m_tempPainterCanvas.ResetCanvas();
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        // EndDraw runs before the object is destroyed; the field is then cleared so no stale
        // reference remains.
        m_tempPainterCanvas.EndDraw();
        DestroyImmediate(m_tempPainterCanvas.gameObject);
        m_tempPainterCanvas = null;
        m_OnToolEnd();
    }
}
