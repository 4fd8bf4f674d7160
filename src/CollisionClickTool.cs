/*
 * Clicking disables each collider the base tool tracks and raises OnPastered once per collider;
 * ResetStatus turns them all back on, undoing the click.
 */
using System;
using UnityEngine;
public class CollisionClickTool : CollisionTriggerTool {

    public int toolIndex;

    public event Action<CollisionClickTool, Collider2D> OnPastered;

    protected override void OnClickTool()
    {
        base.OnClickTool();
        foreach (Collider2D col in colliders)
        {
            pasterOn(col);
        }
    }

    private void pasterOn(Collider2D col)
    {
        // The collider is disabled before the event fires, so handlers already see it as used.
        col.enabled = false;
        if (OnPastered != null)
        {
            OnPastered(this, col);
        }
    }

    public override void ResetStatus()
    {
        base.ResetStatus();
        foreach (Collider2D col in colliders)
        {
            col.enabled = true;
        }
    }
}
