using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Base of every level tool: takes drag and tap input from its UGUIDrag, gates it (lock, drag and
/// touch switches, the level's enable check) and reports the finished tool through OnFinished and
/// the "event_tool_done" message.
/// </summary>
public class BaseTool : MonoBehaviour
{
    private const string EVENT_TOOL_DONE = "event_tool_done";

    /// <summary>
    /// Unique name under the tools plate; the level counts finished tools by it.
    /// </summary>
    public string toolName;

    /// <summary>
    /// The tool's picture in its slot.
    /// </summary>
    public Image tool_default_Image;

    protected Sprite m_tool_default_sprite;
    protected UGUIDrag m_drag;
    protected bool m_isDragTool;
    protected Vector3 m_cacheDefaultPos;

    private bool m_dragEnable = true;
    private bool m_touchEnable = true;
    private bool m_isLocked = false;
    private bool m_toolFinished = false;

    public event Action<BaseTool> OnFinished;
    public event Action<BaseTool> OnToolTweenOver;
    public event Func<BaseTool, bool> toolEnableCheckHandler;

    /// <summary>
    /// The scene-wired tool callbacks (start of use, end of use, tap), e.g. FaceBrushView.OnToolStart.
    /// </summary>
    public event Action<BaseTool> OnToolStart;
    public event Action<BaseTool> OnToolEnd;
    public event Action<BaseTool> OnToolClick;

    public UGUIDrag drag
    {
        get { return m_drag; }
    }

    public bool toolFinished
    {
        get { return m_toolFinished; }
    }

    protected virtual void Awake()
    {
        if (string.IsNullOrEmpty(toolName))
        {
            toolName = gameObject.name;
        }

        // The drag is found (or made) here, so it exists for calls made before Start.
        m_drag = GetComponent<UGUIDrag>();
        if (m_drag == null)
        {
            m_drag = GetComponentInChildren<UGUIDrag>();
        }
        if (m_drag == null)
        {
            m_drag = gameObject.AddComponent<UGUIDrag>();
        }
        m_drag.owner = this;
    }

    protected virtual void Start()
    {
        if (tool_default_Image != null)
        {
            m_tool_default_sprite = tool_default_Image.sprite;
            m_cacheDefaultPos = tool_default_Image.transform.localPosition;
        }
    }

    #region input from the drag

    /// <summary>
    /// Taps need the touch switch, drags the drag switch; a lock or the enable check refuses both.
    /// </summary>
    internal bool canClick()
    {
        return m_touchEnable && isEnabled();
    }

    internal bool canDrag()
    {
        return m_dragEnable && isEnabled();
    }

    bool isEnabled()
    {
        return !m_isLocked && (toolEnableCheckHandler == null || toolEnableCheckHandler(this));
    }

    internal void dragClick(UGUIDrag drag)
    {
        if (canClick())
        {
            OnClickTool();
        }
    }

    internal void dragBegin(UGUIDrag drag, PointerEventData eventData)
    {
        OnDragToolBegin(drag, eventData);
    }

    internal void dragMove(UGUIDrag drag, PointerEventData eventData)
    {
        OnDragTool(drag, eventData);
    }

    internal void dragEnd(UGUIDrag drag, PointerEventData eventData)
    {
        OnDragToolEnd(drag, eventData);
    }

    internal void dragTweenOver(UGUIDrag drag)
    {
        OnDragToolTweenOver(drag);
    }

    /// <summary>
    /// The colliders the drag tests under its trigger point; null means the tool wants no hover.
    /// </summary>
    internal virtual Collider2D[] hoverTargets()
    {
        return null;
    }

    internal virtual void dragHover(Collider2D[] hits)
    {
    }

    internal virtual void dragHoverOut()
    {
    }

    #endregion

    protected virtual void OnClickTool()
    {
        if (OnToolClick != null)
        {
            OnToolClick(this);
        }
    }

    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        m_isDragTool = true;
    }

    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
    }

    /// <summary>
    /// Also called from code with null arguments.
    /// </summary>
    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        m_isDragTool = false;
    }

    protected virtual void OnDragToolTweenOver(UGUIDrag drag)
    {
        if (OnToolTweenOver != null)
        {
            OnToolTweenOver(this);
        }
    }

    protected void m_OnToolStart()
    {
        if (OnToolStart != null)
        {
            OnToolStart(this);
        }
    }

    protected void m_OnToolEnd()
    {
        if (OnToolEnd != null)
        {
            OnToolEnd(this);
        }
    }

    /// <summary>
    /// Switches between the in-use look and the idle look; tools with such looks override it.
    /// </summary>
    protected virtual void changeToolAnim(bool inUse)
    {
    }

    public void SetDragEnable(bool enable)
    {
        m_dragEnable = enable;
    }

    protected void SetTouchEnable(bool enable)
    {
        m_touchEnable = enable;
    }

    /// <summary>
    /// Refuses drags and taps; taps still reach the LockIcon on the tool's object.
    /// </summary>
    public void SetLocked()
    {
        m_isLocked = true;
    }

    public void SetUnlocked()
    {
        m_isLocked = false;
    }

    public void finishTool()
    {
        m_toolFinished = true;
        if (OnFinished != null)
        {
            OnFinished(this);
        }
        Messenger.DispatchEvent<string>(EVENT_TOOL_DONE, toolName);
    }

    public virtual void OnLevelDone()
    {
        SetDragEnable(false);
        SetTouchEnable(false);
        if (Indicators.Instance != null)
        {
            Indicators.Instance.removeIndicators();
        }
    }

    public virtual void ResetStatus()
    {
        m_toolFinished = false;
        m_isDragTool = false;
        SetDragEnable(true);
        SetTouchEnable(true);
        if (m_drag != null)
        {
            m_drag.BackImmediate();
        }
        if (tool_default_Image != null)
        {
            tool_default_Image.gameObject.SetActive(true);
        }
    }
}
