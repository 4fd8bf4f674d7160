/*
 * Paints lip colour while the tool is dragged and finishes the tool once enough of the lip area is
 * covered. Each drag builds a temporary scribble canvas that copies painterCanvas; every drag step
 * draws at the tool tip into it, stamps its texture onto painterCanvas and clears it, and drag end
 * destroys it. On hover, child points of the first enabled collider near the tip are marked, and
 * finishTool runs when marked points pass 90% of all points.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class LipMakeUpTool : CollisionTriggerTool
{
    [Header("Makeup Tool")]
    public RenderTexturePainter painterCanvas;
    public float penScale = 1;//画笔大小
    public float checkGridSize = 0.3f;//检测精度
    public Texture2D penTex;//画笔图案
    public Texture2D sourceTex;//涂绘源
    protected RenderTexturePainter m_tempPainterCanvas;

    /// <summary>
    /// Keys are "x-y" strings of child world positions, so each point is counted only once.
    /// </summary>
    private Dictionary<string, bool> pointsDictionary;
    private int m_totalCount;
	private int m_coverCount;
    private string m_lipSoundId=string.Empty;

    protected override void Start()
    {
        base.Start();
        pointsDictionary = new Dictionary<string, bool>();
        m_coverCount = 0;

		// The coverage denominator is counted once here; later changes to colliders or their
		// children don't update it.
		m_totalCount = 0;
		foreach (Collider2D col in colliders) {
			m_totalCount+=col.transform.childCount;
		}
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        // The shared canvas is initialised only on the first drag, but pen, canvas colour and
        // eraser state are reset on every drag.
        if (!painterCanvas.isInited)
        {
            painterCanvas.sourceTex = sourceTex;
            painterCanvas.isEraser = false;
            painterCanvas.Init();
        }
        painterCanvas.SetPenColor(Color.white);
		painterCanvas.SetCanvasColor(Color.white);
		painterCanvas.SetIsEraser(false);
        CreateTempPainter();
    }

    protected virtual void CreateTempPainter() {
        var tempPaint = new GameObject("temp paint canvas");
        m_tempPainterCanvas = tempPaint.AddComponent<RenderTexturePainter>() ;
        m_tempPainterCanvas.sortingLayer = painterCanvas.sortingLayer;
        m_tempPainterCanvas.sortingOrder = painterCanvas.sortingOrder;
        m_tempPainterCanvas.useSourceTexSize = false;
        m_tempPainterCanvas.canvasWidth = painterCanvas.canvasWidth;
        m_tempPainterCanvas.canvasHeight = painterCanvas.canvasHeight;
        m_tempPainterCanvas.paintShader = painterCanvas.paintShader;
        m_tempPainterCanvas.scribbleShader = painterCanvas.scribbleShader;
        m_tempPainterCanvas.paintType = RenderTexturePainter.PaintType.Scribble;
        m_tempPainterCanvas.sourceTex = sourceTex;
        m_tempPainterCanvas.penTex = penTex != null ? penTex : painterCanvas.penTex;
        m_tempPainterCanvas.brushScale = penScale;
        m_tempPainterCanvas.isAutoInit = false;
        m_tempPainterCanvas.isAutoDestroy = true;
        m_tempPainterCanvas.transform.parent = painterCanvas.transform.parent;
        // Offset by -0.001 in z from painterCanvas; otherwise it copies that canvas's transform.
        m_tempPainterCanvas.transform.localPosition = painterCanvas.transform.localPosition + new Vector3(0, 0, -0.001f);
        m_tempPainterCanvas.transform.localScale = painterCanvas.transform.localScale;
        m_tempPainterCanvas.transform.localRotation = painterCanvas.transform.localRotation;
        m_tempPainterCanvas.Init();
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        // Draws at triggerPos when set, else at the drag target; checkPoint makes the same choice.
        var drawPos = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
        m_tempPainterCanvas.Drawing(Camera.main.WorldToScreenPoint(drawPos.position));
        // The order is needed: scribble into the temp canvas, stamp its texture onto
        // painterCanvas, then clear it before the next step.
        painterCanvas.ClickDraw(Camera.main.WorldToScreenPoint(m_tempPainterCanvas.transform.position), Camera.main, m_tempPainterCanvas.renderTexture, m_tempPainterCanvas.canvasMat);
        m_tempPainterCanvas.ResetCanvas();
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        m_tempPainterCanvas.EndDraw();
        // The temp canvas is rebuilt on each drag begin, so it is destroyed here and the field
        // cleared.
        DestroyImmediate(m_tempPainterCanvas.gameObject);
        m_tempPainterCanvas = null;

        stopSound();


    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled)
            {
                checkPoint(col, (m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget).position);
                break;
            }
        }

        // Any hovered collider starts the sound, even a disabled one.
        if (hoverObjs.Length > 0 && string.IsNullOrEmpty(m_lipSoundId)) {
            // One looping sound at a time; hovering out or ending the drag stops it.
            m_lipSoundId = AudioManager.Instance.PlayMusic("Makeup/lip_use", 1f, true, false);
        }
    }
    protected override void OnToolHoverOut() {
        stopSound();
    }

    void stopSound() {
        if (!string.IsNullOrEmpty(m_lipSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_lipSoundId);
            m_lipSoundId = string.Empty;
        }
    }


    void checkPoint(Collider2D col, Vector3 trigerPos) {
        for (int i = 0; i < col.transform.childCount; i++)
        {
            var pos = col.transform.GetChild(i).position;
            string key = pos.x + "-" + pos.y;
            if (!pointsDictionary.ContainsKey(key))
            {
                // The break means each call marks at most one point, the first unmarked one in
                // range.
                if (Vector2.Distance(pos, trigerPos) < checkGridSize)
                {
                    pointsDictionary[key] = true;
                    m_coverCount ++;
                    checkSuccess();
                    break;
                }
            }
        }
    }

	void checkSuccess(){
	
		// Example: 19 of 20 points gives 95, which is above 90, so the tool finishes; 18 gives
		// exactly 90, which does not.
		float per = m_coverCount * 100.0f/m_totalCount;
		if (per > 90) {
			finishTool();
		}
	}
}
