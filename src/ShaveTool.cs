/*
 * Shaves hairs, each of which is a collider. As a StayTool, each stayTime seconds in place drops a
 * falling clone of the current hair, and after stayCount rounds that hair is destroyed. When the
 * number of destroyed hairs reaches the collider count taken in Start, the tool finishes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ShaveTool : StayTool
{
    public Sprite[] nostrilsSprite;
    int m_vibrissaCount;
    int m_cleanedCount;

    protected override void Start()
    {
        base.Start();
        // Taken once in Start, before any hair is destroyed.
        m_vibrissaCount = colliders.Length;
    }

    protected override void toolInPlace(Vector3 colliderPos)
    {
        base.toolInPlace(colliderPos);
    }

    protected override void toolLeavePlace()
    {
        base.toolLeavePlace();
    }

    protected override bool canToolInPlace()
    {
        // Always true, so each hover re-targets the current collider and calls toolInPlace again
        // even while already in place.
        return true;
    }

    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        changeToolAnim(true);
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        changeToolAnim(false);
    }

    protected override void oneTimeDone()
    {
        if (currentCollider)
        {
            // The clone starts at the trigger position (or the dragged object's position) with the
            // hair's rotation.
            GameObject clone = Instantiate(currentCollider.gameObject, (m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget).position, currentCollider.transform.rotation);
            if (nostrilsSprite.Length > 0)
            {
                SpriteRenderer sprRenderer = clone.GetComponent<SpriteRenderer>();
                // Random.Range with ints excludes the maximum, so the index is always within
                // nostrilsSprite.
                var rand = Random.Range(0, nostrilsSprite.Length);
                sprRenderer.sprite = nostrilsSprite[rand];
            }

            // The clone falls to 5 units below the original's local y over 2 seconds and is then
            // destroyed.
            clone.transform.DOLocalMoveY(currentCollider.transform.localPosition.y - 5f, 2).OnComplete(() =>
              {
                  Destroy(clone);
              });            
        }
    }

    /// <summary>
    /// Does not call the base, so m_isToolDone is not set and toolDoneSoundPath is not played;
    /// toolLeavePlace below resets the timer instead.
    /// </summary>
    protected override void toolDone()
    {
        if (currentCollider)
        { 
            removeIndicator(currentCollider.gameObject.name);
            currentCollider.enabled = false;
            DestroyImmediate(currentCollider.gameObject);
            currentCollider = null;
            updateContainer();
        }
        toolLeavePlace();
        // Counted even when currentCollider was already null.
        m_cleanedCount++;
        if(m_cleanedCount == m_vibrissaCount)
        {
            finishTool();
        }
    }

}
