/*
 * Moves effectTarget in from a start point to a target point and later out again with DOTween.
 * Start finds the target from targetType, either a screen anchor or the current position, and adds
 * targetOffset. It then derives the start point from appearDirection, places the target there and
 * schedules show when autoShow is set. show tweens to the target, with an optional small
 * overshoot, and then calls showEnd. disAppear tweens to the start point or its mirror and can
 * deactivate the object afterwards.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class UIEffect : Effect
{
    public enum AppearDirection
    {
        /// <summary>
        /// None puts the start point on the target, so show does not move the object.
        /// </summary>
        None,
        Left,
        Right,
        Center,
        Up,
    }

    public enum DisAppearType
    {
        /// <summary>
        /// None tweens to the current position, so disAppear does not move the object.
        /// </summary>
        None,
        AppearPoint,
        OppositeAppearPoint,
    }

    public enum TargetType
    {
        /// <summary>
        /// None and CURRENT both keep the current position before targetOffset is added.
        /// </summary>
        None,
        CURRENT,
        CENTER,
        TOP,
        BOTTOM,
        LEFT,
        RIGHT,
        TOP_LEFT,
        TOP_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_RIGHT,
    }
    public DisAppearType disAppearType = DisAppearType.AppearPoint;
    public AppearDirection appearDirection;
    public TargetType targetType;
    public Vector2 targetOffset = Vector2.zero;
    /// <summary>
    /// Sets how many world units the start point lies from the target along appearDirection.
    /// </summary>
    public float appearOffset = 1.0f;
    public Ease easeShow = Ease.InBack;
    public Ease easeDisappear;
    public float tweenTime = 0.5f;
    public float tweenTimeDisappear = 0.5f;
    public bool disAppearAffterEffect = true;
    public bool showMoveBackEffect = false;
    private Vector3 m_targetPos;
    private Vector3 m_appearPos;

    protected Vector3 targetPos
    { get { return m_targetPos; } }

    protected Vector3 appearPos
    { get { return m_appearPos; } }

    protected override void Start()
    {
        // Defaults to this transform; all positions here are world space.
        if (effectTarget == null)
        {
            effectTarget = transform;
        }
        m_targetPos = getTargetPosition();
        // The start point is derived from the target, so the target must be computed first.
        m_appearPos = getAppearPosition(m_targetPos);
        effectTarget.position = m_appearPos;
        if (autoShow)
        {
            delayShow(delay);
        }
    }

    Vector3 getAppearPosition(Vector3 targetPos)
    {
        Vector3 appearPos = targetPos;
        switch (appearDirection)
        {
            case AppearDirection.Left:
                appearPos.x = targetPos.x - appearOffset;
                break;
            case AppearDirection.Right:
                appearPos.x = targetPos.x + appearOffset;
                break;
            case AppearDirection.Center:
                // Center starts at world x 0 and y 0 and keeps the target's z.
                appearPos.x = 0;
                appearPos.y = 0;
                break;
            case AppearDirection.Up:
                appearPos.y = targetPos.y + appearOffset;
                break;
        }
        return appearPos;
    }

    Vector3 getTargetPosition()
    {
        Vector3 targetPos = effectTarget.position;
        switch (targetType)
        {
            case TargetType.CURRENT:
                targetPos = effectTarget.position;
                break;
            case TargetType.CENTER:
                targetPos = Native2dScreenUtil.GetScreenCenter();
                break;
            case TargetType.TOP:
                targetPos = Native2dScreenUtil.GetScreenTopCenter();
                break;
            case TargetType.BOTTOM:
                targetPos = Native2dScreenUtil.GetScreenBottomCenter();
                break;
            case TargetType.LEFT:
                targetPos = Native2dScreenUtil.GetScreenMiddleLeft();
                break;
            case TargetType.RIGHT:
                targetPos = Native2dScreenUtil.GetScreenMiddleRight();
                break;
            case TargetType.TOP_LEFT:
                targetPos = Native2dScreenUtil.GetScreenTopLeft();
                break;
            case TargetType.TOP_RIGHT:
                targetPos = Native2dScreenUtil.GetScreenTopRight();
                break;
            case TargetType.BOTTOM_LEFT:
                targetPos = Native2dScreenUtil.GetScreenBottomLeft();
                break;
            case TargetType.BOTTOM_RIGHT:
                targetPos = Native2dScreenUtil.GetScreenBottomRight();
                break;
        }
        float offsetX = 1.0f;
        float offsetY = 1.0f;
        // targetOffset is scaled by the parent's local scale: an offset of (2,0) under a parent
        // scaled 0.5 moves the target 1 unit right.
        if (base.transform.parent)
        {
            offsetX = base.transform.parent.localScale.x;
            offsetY = base.transform.parent.localScale.y;
        }
        targetPos.x += targetOffset.x * offsetX;
        targetPos.y += targetOffset.y * offsetY;
        // z always keeps the target's current depth, even when a screen anchor is used.
        targetPos.z = effectTarget.position.z;
        return targetPos;
    }

    public override void show()
    {
        if (showMoveBackEffect)
        {
            Vector3 backPos = m_targetPos;
            Vector3 motionVector = m_targetPos - m_appearPos;
            // The overshoot is 10% of the travel past the target: moving from x 0 to 10 goes on to
            // 11 over 0.2 s and back to 10 over 0.1 s.
            backPos = m_targetPos + new Vector3(motionVector.x * 0.1f, motionVector.y * 0.1f, 0);
            Sequence seqManage = DOTween.Sequence();
            seqManage.Append(effectTarget.DOMove(m_targetPos, tweenTime).SetEase(easeShow));
            seqManage.Append(effectTarget.DOMove(backPos, 0.2f));
            seqManage.Append(effectTarget.DOMove(m_targetPos, 0.1f));
            seqManage.Play().OnComplete(delegate
            {
                showEnd();
            });
        }
        else
        {
            effectTarget.DOMove(m_targetPos, tweenTime).SetEase(easeShow).OnComplete(delegate
            {
                showEnd();
            });
        }
    }

    public override void disAppear()
    {
        Vector3 disAppearPosition = getDisAppearPosition(m_appearPos, m_targetPos);
        effectTarget.DOMove(disAppearPosition, tweenTimeDisappear).SetEase(easeDisappear).OnComplete(delegate
        {
            // When this is false, the object stays active at the exit point.
            if (disAppearAffterEffect)
            {
                effectTarget.gameObject.SetActive(false);
            }
        });
    }

    Vector3 getDisAppearPosition(Vector3 appearPos, Vector3 targetPos)
    {
        Vector3 disAppearPosition = effectTarget.position;
        switch (disAppearType)
        {
            case DisAppearType.AppearPoint:
                disAppearPosition = appearPos;
                break;
            case DisAppearType.OppositeAppearPoint:
                Vector3 motionVector = targetPos - appearPos;
                // Mirrors the start through the target: with the start at 0 and the target at 10,
                // the object leaves toward 20.
                disAppearPosition = targetPos + motionVector;
                break;
        }
        return disAppearPosition;
    }
}
