/*
 * Moves an icon along an ordered list of key points until it reaches a target index, one
 * neighbouring point per tween, and then raises OnMoveEnd. An immediate move jumps straight to the
 * target and raises no event. Moving is true from the start of a walk until its last step lands.
 */
using UnityEngine;
using DG.Tweening;
using NativeLib;
using System;

public class CharacterIcon : MonoBehaviour
{
    private Vector3[] m_keyPoints;

    /// <summary>
    /// Stays at -1 until the first move, so a first walk starts its steps at point 0.
    /// </summary>
    private int m_currentIndex = -1;

    private bool m_moving = false;

    public Vector3[] keyPoints
    {
        set
        {
            m_keyPoints = value;
        }
    }

    public bool Moving{
        get{
            return m_moving;
        }
    }

    public int CurrentIndex{
        get{
            return m_currentIndex;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    public void moveToIndex(int index, bool immediate)
    {
        // With no key points or an out-of-range target, the call does nothing.
        if (m_keyPoints == null || index<0 || index>=m_keyPoints.Length)
        {
            return;
        }

        if (immediate)
        {
            doMoveImmediately(index);
        }
        else
        {
            m_moving = true;
            doMove(index);
        }
    }

    private void doMove(int index)
    {
        int nextIndex = m_currentIndex;
        if (m_currentIndex < index)
        {
            nextIndex = m_currentIndex + 1;
        }
        else if (m_currentIndex > index)
        {
            nextIndex = m_currentIndex - 1;
        }

        // Equal indices mean the target has been reached, so a walk to the current index ends at
        // once with OnMoveEnd.
        if (nextIndex != m_currentIndex)
        {
            Vector3 temp = m_keyPoints[nextIndex] - this.transform.position;
            float dis = temp.x * temp.x + temp.y * temp.y;
            // The duration is 0.2 times the squared x/y distance, and z is ignored: a step 3
            // across and 4 up gives 25, so it lasts 5 seconds.
            float time = dis * 0.2f;
            this.transform.DOMove(m_keyPoints[nextIndex], time).SetEase(Ease.Linear).OnComplete(() =>
            {
                // The index changes only when the step lands, and then the walk recurses toward
                // the same target.
                m_currentIndex = nextIndex;
                doMove(index);
            }
            );
        }
        else
        {
            m_moving = false;
            if(OnMoveEnd != null){
                OnMoveEnd();
            }
        }
    }

    private void doMoveImmediately(int index)
    {
        this.transform.position = m_keyPoints[index];

        m_currentIndex = index;
    }

    public event Action OnMoveEnd;
}
