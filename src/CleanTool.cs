/*
 * Runs a two-step cleaning over the CollisionTriggerTool targets. Hovering the tip over an enabled
 * target not yet done in the current step passes it to clean, which records it in a per-step set.
 * In the first step this raises the sprite's alpha to 1. In the last step it sets the alpha to 0
 * and disables the collider. Once all non-null targets are in the set, the tool either moves to
 * the next step (clearing the set and showing arrows again) or calls finishTool. ResetStatus
 * returns to the first step and restores the alpha and scale recorded in Start.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cleaning in steps: in each step every target has to be cleaned once; the first step makes the
/// target's sprite appear (foam), the last one takes the target away. After the last step the
/// tool is finished.
/// </summary>
public class CleanTool : CollisionTriggerTool
{
    /// <summary>
    /// Advancing adds 1 to the value and Clean is treated as the last step, so the member order is
    /// the step order.
    /// </summary>
    protected enum CleanStep
    {
        SpirteIn,
        Clean
    }

    private CleanStep m_cleanStep = CleanStep.SpirteIn;
    protected CleanStep cleanStep
    {
        get { return m_cleanStep; }
    }

    /// <summary>
    /// Targets done in the current step; cleared when the step advances and on reset.
    /// </summary>
    private HashSet<Collider2D> m_stepDone = new HashSet<Collider2D>();
    private Dictionary<Collider2D, float> m_startAlpha = new Dictionary<Collider2D, float>();
    private Dictionary<Collider2D, Vector3> m_startScale = new Dictionary<Collider2D, Vector3>();

    protected override void Start()
    {
        base.Start();
        // The starting look is kept so ResetStatus can restore it.
        foreach (Collider2D col in colliders)
        {
            SpriteRenderer sprite = col.GetComponent<SpriteRenderer>();
            // A target without a SpriteRenderer is recorded with alpha 1.
            m_startAlpha[col] = sprite != null ? sprite.color.a : 1f;
            m_startScale[col] = col.transform.localScale;
        }
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D col in hoverObjs)
        {
            if (col.enabled && !m_stepDone.Contains(col))
            {
                clean(col);
                // Only one target is cleaned per hover call, even when several are under the tip.
                break;
            }
        }
    }

    /// <summary>
    /// Marks the target as done for the current step; the step advances once every target is done.
    /// </summary>
    protected virtual void clean(Collider2D col)
    {
        // A target already done in this step, or any call after the tool has finished, changes
        // nothing.
        if (toolFinished || m_stepDone.Contains(col))
            return;

        m_stepDone.Add(col);
        removeIndicator(col.gameObject.name);

        SpriteRenderer sprite = col.GetComponent<SpriteRenderer>();
        if (isLastStep())
        {
            setAlpha(sprite, 0f);
            col.enabled = false;
        }
        else if (m_cleanStep == CleanStep.SpirteIn)
        {
            setAlpha(sprite, 1f);
        }

        // Any non-null target still missing from the set ends the call here, so the step waits for
        // it.
        foreach (Collider2D c in colliders)
        {
            if (c != null && !m_stepDone.Contains(c))
                return;
        }

        if (isLastStep())
        {
            finishTool();
        }
        else
        {
            // For example SpirteIn (0) + 1 gives Clean (1).
            m_cleanStep = m_cleanStep + 1;
            m_stepDone.Clear();
            showIndicators();
        }
    }

    public override void showIndicators()
    {
        foreach (Collider2D col in colliders)
        {
            // Unlike the base version, activeInHierarchy is not checked here.
            if (col != null && col.enabled && !m_stepDone.Contains(col))
            {
                showIndicator(col);
            }
        }
    }

    public override void ResetStatus()
    {
        base.ResetStatus();
        m_cleanStep = CleanStep.SpirteIn;
        m_stepDone.Clear();
        foreach (Collider2D col in colliders)
        {
            if (col == null)
                continue;
            col.enabled = true;
            Vector3 scale;
            if (m_startScale.TryGetValue(col, out scale))
            {
                col.transform.localScale = scale;
            }
            float alpha;
            if (m_startAlpha.TryGetValue(col, out alpha))
            {
                setAlpha(col.GetComponent<SpriteRenderer>(), alpha);
            }
            RubCounter counter = col.GetComponent<RubCounter>();
            if (counter != null)
            {
                counter.rubCount = 0;
            }
        }
    }

    private bool isLastStep()
    {
        return m_cleanStep == CleanStep.Clean;
    }

    private void setAlpha(SpriteRenderer sprite, float alpha)
    {
        if (sprite != null)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
        }
    }
}
