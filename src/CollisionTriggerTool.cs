using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A tool that acts on the 2D colliders under its tip: the targets are the colliders under
/// collidersContainer, hovered while dragging, and pointed at by indicators during a drag.
/// </summary>
public class CollisionTriggerTool : BaseTool
{
    /// <summary>
    /// Holds the target colliders; may be set from outside before Start, then updateContainer.
    /// </summary>
    public Transform collidersContainer;

    protected Collider2D[] colliders = new Collider2D[0];

    protected override void Start()
    {
        base.Start();
        updateContainer();
    }

    /// <summary>
    /// Rebuilds the target list from the active colliders under collidersContainer.
    /// </summary>
    public void updateContainer()
    {
        if (collidersContainer != null)
        {
            colliders = collidersContainer.GetComponentsInChildren<Collider2D>();
        }
        else
        {
            colliders = new Collider2D[0];
        }
    }

    internal override Collider2D[] hoverTargets()
    {
        return colliders;
    }

    internal override void dragHover(Collider2D[] hits)
    {
        OnToolHover(hits);
    }

    internal override void dragHoverOut()
    {
        OnToolHoverOut();
    }

    /// <summary>
    /// The targets under the tool's tip while dragging (never empty).
    /// </summary>
    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
    }

    /// <summary>
    /// The tool's tip is over none of the targets.
    /// </summary>
    protected virtual void OnToolHoverOut()
    {
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        showIndicators();
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        // Only this tool's arrows go; other arrows on the screen stay.
        foreach (Collider2D col in colliders)
        {
            if (col != null)
            {
                removeIndicator(col.gameObject.name);
            }
        }
    }

    /// <summary>
    /// An arrow at every enabled target.
    /// </summary>
    public virtual void showIndicators()
    {
        foreach (Collider2D col in colliders)
        {
            if (col != null && col.enabled && col.gameObject.activeInHierarchy)
            {
                showIndicator(col);
            }
        }
    }

    protected void showIndicator(Collider2D col)
    {
        if (Indicators.Instance != null)
        {
            Indicators.Instance.showIndicator(col.transform.position, col.gameObject.name);
        }
    }

    protected void removeIndicator(string indicatorName)
    {
        if (Indicators.Instance != null)
        {
            Indicators.Instance.removeIndicator(indicatorName);
        }
    }

    protected void removeIndicators()
    {
        if (Indicators.Instance != null)
        {
            Indicators.Instance.removeIndicators();
        }
    }
}
