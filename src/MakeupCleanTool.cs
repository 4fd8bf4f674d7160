/*
 * Erases makeup strokes from one or more painter canvases by drawing on temporary copies during a
 * drag, then writing the result back when the drag ends. At drag begin each initialised painter is
 * snapshotted into a temporary eraser painter placed just in front of it, and the originals are
 * hidden. m_tempPainterCanvas holds one entry per painterCanvas element, with null for
 * uninitialised painters, so the two lists stay index-aligned. Drag moves erase on every temporary
 * painter. Drag end reactivates all originals, resets each one that had a copy, stamps the copy's
 * render texture back through a scribble material and destroys the copy. The shower particle runs
 * from drag begin until the drag's tween-over callback.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MakeupCleanTool : BaseTool
{
    [Space][Header("Scribble Clean Tool")]
    public ParticleSystem showerParticle;    
    public RenderTexturePainter[] painterCanvas;
    public Texture2D penTex;
    public float penScale = 1;
    /// <summary>
    /// Filled in OnDragToolBegin and emptied in OnDragToolEnd; entry i here always pairs with
    /// painterCanvas[i].
    /// </summary>
    List<RenderTexturePainter> m_tempPainterCanvas = new List<RenderTexturePainter>();
    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (showerParticle)
        {
            showerParticle.Play();
        }
        m_tempPainterCanvas.Clear();
        foreach (RenderTexturePainter painter in painterCanvas)
        {
            if (painter.isInited)
            {
                m_tempPainterCanvas.Add(CreateTempPainter(painter));
            }
            else
            {
                // The null placeholder keeps the index alignment that OnDragToolEnd relies on when
                // it pairs entries with painterCanvas.
                m_tempPainterCanvas.Add(null);
            }

            // Hidden while the temporary copy in front of it shows the erasing; OnDragToolEnd
            // turns it back on.
            painter.gameObject.SetActive(false);
        }
        m_OnToolStart();
        
    }

    protected virtual RenderTexturePainter CreateTempPainter(RenderTexturePainter sourcePainer)
    {
        GameObject tempCanvasObj = new GameObject("temp paint canvas");
        RenderTexturePainter tempPainter;
        tempPainter = tempCanvasObj.AddComponent<RenderTexturePainter>();
        tempPainter.sortingLayer = sourcePainer.sortingLayer;
        tempPainter.sortingOrder = sourcePainer.sortingOrder;
        tempPainter.useSourceTexSize = false;
        tempPainter.canvasWidth = sourcePainer.canvasWidth;
        tempPainter.canvasHeight = sourcePainer.canvasHeight;
        tempPainter.paintShader = sourcePainer.paintShader;
        tempPainter.scribbleShader = sourcePainer.scribbleShader;
        tempPainter.paintType = RenderTexturePainter.PaintType.Scribble;

        // Reads the source's current render texture back into a Texture2D. Making it the active
        // target lets ReadPixels copy it, Apply uploads the copy, and the active target is then
        // cleared. The snapshot becomes the temporary painter's source, so erasing starts from
        // what is drawn now.
        Texture2D targetTex2D = new Texture2D(sourcePainer.renderTexture.width, sourcePainer.renderTexture.height, TextureFormat.ARGB32, false);
        RenderTexture.active = sourcePainer.renderTexture;
        targetTex2D.ReadPixels(new Rect(0, 0, targetTex2D.width, targetTex2D.height), 0, 0);
        targetTex2D.Apply();
        RenderTexture.active = null;
        tempPainter.sourceTex = targetTex2D;
        // The tool's own pen texture wins; the source painter's pen is the fallback.
        tempPainter.penTex = penTex!=null?penTex:sourcePainer.penTex;
        tempPainter.brushScale = penScale; 
        tempPainter.isAutoInit = false;
        tempPainter.isAutoDestroy = true;
        tempPainter.isEraser = true;
        tempPainter.transform.parent = sourcePainer.transform.parent;
        // Same parent, scale and rotation as the source, nudged 0.001 lower on local z so it sits
        // in front of the hidden original.
        tempPainter.transform.localPosition = sourcePainer.transform.localPosition + new Vector3(0, 0, -0.001f);
        tempPainter.transform.localScale = sourcePainer.transform.localScale;
        tempPainter.transform.localRotation = sourcePainer.transform.localRotation;
        tempPainter.Init();

        return tempPainter;
    }

    protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        Transform trigger = m_drag.triggerPos!=null? m_drag.triggerPos:m_drag.dragTarget;
        foreach (RenderTexturePainter painter in m_tempPainterCanvas)
        {
            if(painter!=null)
                painter.Drawing(Camera.main.WorldToScreenPoint(trigger.position), null);
        }
        
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        // One material, built from the first painter's scribble shader with a transparent white
        // colour and One and Zero blend modes, serves every canvas and is destroyed after the
        // loop. painterCanvas must therefore have at least one element.
        Material customMat = painterCanvas[0].CreateMat(painterCanvas[0].scribbleShader, new Color(1, 1, 1, 0), UnityEngine.Rendering.BlendMode.One, UnityEngine.Rendering.BlendMode.Zero, 1, 0);
        for (int i = 0; i < m_tempPainterCanvas.Count; i++)
        {
            RenderTexturePainter sourceCanvas = painterCanvas[i];
            // Every original is reactivated, including those that never had a copy.
            sourceCanvas.gameObject.SetActive(true);

            RenderTexturePainter currentCanvas = m_tempPainterCanvas[i];
            if (currentCanvas != null)
            {
                customMat.SetTexture("_SourceTex", currentCanvas.sourceTex);
                customMat.SetTexture("_RenderTex", currentCanvas.renderTexture);
                // The original is cleared first. The copy's whole erased image is then stamped
                // onto it at the copy's screen position, with _SourceTex and _RenderTex bound to
                // the copy's snapshot and drawing.
                sourceCanvas.ResetCanvas();
                sourceCanvas.ClickDraw(Camera.main.WorldToScreenPoint(currentCanvas.transform.position), Camera.main, currentCanvas.renderTexture, customMat, null);

                // The snapshot texture was created in CreateTempPainter and belongs to this tool,
                // so it is destroyed along with the copy.
                DestroyImmediate(currentCanvas.sourceTex);
                DestroyImmediate(currentCanvas.gameObject);
            }
        }

        m_tempPainterCanvas.Clear();
        m_OnToolEnd();
        DestroyImmediate(customMat);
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
