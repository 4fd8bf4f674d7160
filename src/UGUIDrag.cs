using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// The drag component behind every tool: moves dragTarget with the pointer, reports the owning
/// tool's colliders under the trigger point while dragging, and brings the target back home.
/// </summary>
public class UGUIDrag : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// The transform that follows the pointer; this object's own transform when left empty.
    /// </summary>
    public Transform dragTarget;

    /// <summary>
    /// The tip of the tool; colliders are tested at this point, or at dragTarget when it is null.
    /// </summary>
    public Transform triggerPos;

    /// <summary>
    /// When false the drag reports no hover at all (a picked shop item cannot enter the bag again).
    /// </summary>
    public bool sendHoverEvent = true;

    /// <summary>
    /// Seconds the return tween of BackPosition takes.
    /// </summary>
    public float backTime = 0.3f;

    /// <summary>
    /// The tool this drag reports to; set by the tool in its Awake.
    /// </summary>
    internal BaseTool owner;

    private Vector3 m_dragTargetWorldPos;
    public Vector3 dragTargetWorldPos
    {
        get { return m_dragTargetWorldPos; }
        set { m_dragTargetWorldPos = value; }
    }

    private bool m_hasHome;
    private Vector3 m_homeLocalPos;
    private Vector3 m_grabOffset;
    // True from an accepted begin until the end of that drag.
    private bool m_inDrag;
    // True while the target follows the pointer; BackPosition/BackImmediate stop the following.
    private bool m_following;
    private bool m_isBacking;
    // Set by BackPosition/BackImmediate, so the end of the drag does not send the target home again.
    private bool m_sentHome;
    // Set when a drag starts after a press, so the release of that press is no tap.
    private bool m_pressDragged;

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
        m_inDrag = false;
        m_following = false;
        m_isBacking = false;
        m_pressDragged = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        m_pressDragged = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        bool dragged = m_pressDragged || (eventData != null && eventData.dragging);
        m_pressDragged = false;
        if (!enabled || dragged)
            return;

        if (owner != null)
        {
            owner.dragClick(this);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_pressDragged = true;
        if (!enabled)
            return;
        if (owner != null && !owner.canDrag())
            return;

        // The home is taken only when the target rests there, not halfway through a return.
        if (!m_isBacking)
        {
            m_homeLocalPos = dragTarget.localPosition;
            m_hasHome = true;
        }
        stopBackTween();

        m_inDrag = true;
        m_following = true;
        m_sentHome = false;
        // The offset is taken from where the finger went down, so the target keeps its place
        // under the finger for the whole drag.
        m_grabOffset = eventData != null ? dragTarget.position - screenToWorld(eventData.pressPosition) : Vector3.zero;
        m_dragTargetWorldPos = dragTarget.position;

        if (owner != null)
        {
            owner.dragBegin(this, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enabled || !m_inDrag || !m_following)
            return;

        m_dragTargetWorldPos = eventData != null ? screenToWorld(eventData.position) + m_grabOffset : dragTarget.position;

        // The tool hears first and may pin dragTargetWorldPos or send the tool home.
        if (owner != null)
        {
            owner.dragMove(this, eventData);
        }
        if (!m_following)
            return;

        dragTarget.position = m_dragTargetWorldPos;

        if (sendHoverEvent)
        {
            checkHover();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!enabled || !m_inDrag)
            return;

        m_inDrag = false;
        m_following = false;

        if (owner != null)
        {
            owner.dragEnd(this, eventData);
        }

        // A drag that was already sent home by the tool does not start a second return.
        if (!m_sentHome)
        {
            BackPosition();
        }
    }

    /// <summary>
    /// Tweens the target back to where the last drag picked it up, then tells the tool.
    /// </summary>
    public void BackPosition()
    {
        m_following = false;
        m_sentHome = true;
        stopBackTween();
        if (!m_hasHome)
        {
            m_homeLocalPos = dragTarget.localPosition;
            m_hasHome = true;
        }

        m_isBacking = true;
        dragTarget.DOLocalMove(m_homeLocalPos, backTime).OnComplete(() =>
        {
            m_isBacking = false;
            m_dragTargetWorldPos = dragTarget.position;
            if (owner != null)
            {
                owner.dragTweenOver(this);
            }
        });
    }

    /// <summary>
    /// Puts the target back home at once, without a tween.
    /// </summary>
    public void BackImmediate()
    {
        m_following = false;
        m_sentHome = true;
        stopBackTween();
        if (m_hasHome)
        {
            dragTarget.localPosition = m_homeLocalPos;
        }
        m_dragTargetWorldPos = dragTarget.position;
    }

    private void stopBackTween()
    {
        if (m_isBacking)
        {
            dragTarget.DOKill();
            m_isBacking = false;
        }
    }

    private Vector3 screenToWorld(Vector2 screen)
    {
        Vector3 targetPos = dragTarget.position;
        Camera cam = Camera.main;
        Vector3 world;
        if (cam != null)
        {
            world = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, targetPos.z - cam.transform.position.z));
        }
        else
        {
            world = new Vector3(screen.x, screen.y, targetPos.z);
        }
        // The target keeps its own depth.
        world.z = targetPos.z;
        return world;
    }

    private void checkHover()
    {
        if (owner == null)
            return;
        Collider2D[] targets = owner.hoverTargets();
        if (targets == null)
            return;

        Vector3 point = (triggerPos != null ? triggerPos : dragTarget).position;
        System.Collections.Generic.List<Collider2D> hits = new System.Collections.Generic.List<Collider2D>();
        foreach (Collider2D col in targets)
        {
            if (col != null && col.enabled && col.gameObject.activeInHierarchy && col.OverlapPoint(point))
            {
                hits.Add(col);
            }
        }

        if (hits.Count > 0)
        {
            owner.dragHover(hits.ToArray());
        }
        else
        {
            owner.dragHoverOut();
        }
    }
}
