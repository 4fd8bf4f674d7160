/*
 * Requires the dragged tool to stay on an enabled collider. While the tool is in place, Update
 * adds frame time; every stayTime seconds it resets the timer, adds a stay and calls oneTimeDone,
 * and it calls toolDone once stayCount stays are reached. Hovering out or ending the drag calls
 * toolLeavePlace, which clears the target, wipes progress through resetTool and stops the in-place
 * sound, so the stays must be continuous. Subclasses override oneTimeDone, toolDone and
 * canToolInPlace.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 该工具需要在碰撞体上驻留一定时间
/// </summary>
public class StayTool : CollisionTriggerTool
{

    /// <summary>
    /// 驻留的次数
    /// </summary>
    public int stayCount = 1;

    /// <summary>
    /// 每次驻留的时长
    /// </summary>
    public float stayTime = 1;

    private bool m_isToolInPlace;
    private bool m_isToolDone;

    /// <summary>
    /// Stays completed since the last resetTool.
    /// </summary>
    private int m_stayCount;

    /// <summary>
    /// Seconds accumulated toward the current stay.
    /// </summary>
    private float m_stayTime;

    private Collider2D m_currentCollider;

    public string toolInSoundPath = string.Empty;
    public bool toolInSoundLoop = true;
    public string toolDoneSoundPath = string.Empty;
    /// <summary>
    /// Id of the playing in-place sound; empty when none is playing.
    /// </summary>
    private string m_toolInSoundId = string.Empty;

    public bool isToolInPlace
    {
        get { return m_isToolInPlace; }
    }

    public Collider2D currentCollider
    {
        get
        {
            return m_currentCollider;
        }

        set
        {
            m_currentCollider = value;
        }
    }

    protected virtual void Update()
    {
        if (!m_isToolDone && m_isToolInPlace)
        {
            m_stayTime += Time.deltaTime;
            // Time past stayTime is dropped rather than carried over. With stayTime 1 and
            // stayCount 3, about three seconds in place give three oneTimeDone calls and then
            // toolDone; a stayCount of 0 or less is never matched by the equality.
            if (m_stayTime >= this.stayTime)
            {
                m_stayTime = 0;
                m_stayCount++;
                oneTimeDone();
                if (m_stayCount == this.stayCount)
                {
                    // The base toolDone sets m_isToolDone, which stops counting until resetTool.
                    toolDone();
                }
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        resetTool();
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        foreach (Collider2D c in hoverObjs)
        {
            if (c.enabled)
            {
                // By default only the first hover sets the target; further hovers while in place
                // are ignored.
                if (canToolInPlace())
                {
                    m_currentCollider = c;
                    toolInPlace(c.transform.position);
                }
                break;
            }
        }
    }

    protected override void OnToolHoverOut()
    {
        toolLeavePlace();
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        toolLeavePlace();
    }

    protected virtual bool canToolInPlace()
    {
        if (!m_isToolInPlace)
            return true;
        return false;
    }

    /// <summary>
    /// 工具到位
    /// </summary>
    protected virtual void toolInPlace(Vector3 colliderPos)
    {             
        m_isToolInPlace = true;
        // Starts the sound only when none is tracked, so repeated entries do not stack clips.
        if (m_toolInSoundId.Equals(string.Empty) && !toolInSoundPath.Equals(string.Empty))
        {
            m_toolInSoundId = AudioManager.Instance.PlayMusic(toolInSoundPath, 1f, toolInSoundLoop, false);
        }
    }

    /// <summary>
    /// 工具离开位置
    /// </summary>
    protected virtual void toolLeavePlace()
    {
        m_isToolInPlace = false;
        m_currentCollider = null;
        resetTool();
        if (!m_toolInSoundId.Equals(string.Empty))
        {
            AudioManager.Instance.StopMusicByGUID(m_toolInSoundId);
            m_toolInSoundId = string.Empty;
        }
    }

    /// <summary>
    /// 多次作用一次后的效果
    /// </summary>
    protected virtual void oneTimeDone() { }

    /// <summary>
    /// 多次作用结束的效果
    /// </summary>
    protected virtual void toolDone() {
        m_isToolDone = true;
        AudioManager.Instance.PlaySoundEffect(toolDoneSoundPath);
    }

    protected void resetTool()
    {
        m_isToolDone = false;
        m_stayTime = 0;
        m_stayCount = 0;
    }
}
