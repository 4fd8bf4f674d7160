/*
 * On click, the tool's default sprite is pasted onto every colliding pustule that is not
 * NeedClear, and OnPastered is raised once per pasted pustule.
 */
using UnityEngine;
using DG.Tweening;

public class PasterTool : CollisionTriggerTool 
{
    public event System.Action OnPastered;

    protected override void OnClickTool()
    {
        base.OnClickTool();
        foreach(Collider2D col in colliders)
        {
            pasterOn(col);
        }
    }

    private void pasterOn(Collider2D col)
    {
        Pustule pustule = col.transform.GetComponent<Pustule>();
        // Colliders without a Pustule, and NeedClear pustules, are skipped.
        if (pustule == null || pustule.pustuleType == Pustule.PustuleType.NeedClear)
            return;

        pustule.paster(m_tool_default_sprite);

        if (OnPastered != null)
        {
            OnPastered();
        }
    }
}
