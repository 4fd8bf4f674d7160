/*
 * Fades each rubbed sprite as its count grows and disables its collider once it is fully rubbed.
 * After spriteCount sprites are done, the tool stops dragging, returns to its position and
 * finishes. ResetStatus restores full alpha and re-enables every collider.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SpriteRubFadeTool : RubTool
{
    private int m_spriteCleanedCount;
    public int spriteCount = 1;
    
    protected override void OnRub(Collider2D col)
    {
        base.OnRub(col);
        SpriteRenderer sprite = col.transform.GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            // Read after the base has added the rub. With rubCount 100, the first rub gives 99/100
            // = 0.99 and the hundredth gives 0.
            float alpha = (float)(rubCount - getCount(col.name)) / (float)rubCount;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
        }
    }

    protected override void OnRubEnd(Collider2D col)
    {
        base.OnRubEnd(col);
        // Disabling the collider stops further hovers from running the end handling and counting
        // the sprite twice.
        col.enabled = false;
        m_spriteCleanedCount++;
        if (m_spriteCleanedCount == spriteCount)
        {
            SetDragEnable(false);
            m_drag.BackPosition();
            finishTool();            
        }        
    }

    public override void ResetStatus()
    {
        base.ResetStatus();
        m_spriteCleanedCount = 0;
        foreach (Collider2D c in colliders)
        {
            c.enabled = true;
            SpriteRenderer sprite = c.transform.GetComponent<SpriteRenderer>();
            if (sprite != null)
            {
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
            }
        }
    }
}
