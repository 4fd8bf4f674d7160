/*
 * Counts rubs per collider while the tool is dragged over enabled colliders. It raises OnRubEvent
 * for each counted rub and OnRubSuccessEvent once a collider has reached rubCount. Counts live in
 * rubedCountDic keyed by collider name, so colliders with the same name share one count.
 * ResetStatus clears the counts, and so does every drag begin when resetOnStart is set. Subclasses
 * extend OnRub and OnRubEnd and read progress through getCount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class RubTool : CollisionTriggerTool
{
    /// <summary>
    /// 工具移出碰撞体后被抹除的碰撞体是否重置
    /// </summary>
    public bool resetOnStart;

    /// <summary>
    /// 需要摸多少次才能消失
    /// </summary>
    public int rubCount = 100;

    /// <summary>
    /// Created in Start; maps a collider name to its rub count.
    /// </summary>
    private Dictionary<string, int> rubedCountDic;

    public event Action<RubTool> OnRubEvent;

    public event Action<RubTool> OnRubSuccessEvent;
    #region sound

    [Header("sound")]
    public string rubSoundpath = string.Empty;
    /// <summary>
    /// rub 声音音频的 GUID
    /// </summary>
    private string m_rubSoundId = string.Empty;
    #endregion

    protected override void Start()
    {
        base.Start();
        rubedCountDic = new Dictionary<string, int>();
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {        
        foreach (Collider2D c in hoverObjs)
        {
            if (c.enabled)
            {
                rub(c);
                break;
            }
        }
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        // updateContainer runs before the base begin handling.
        updateContainer();
        base.OnDragToolBegin(drag, eventData);        
        if(resetOnStart)
        {
            // Clears the progress of every collider, not just one.
            rubedCountDic.Clear();
        }
    }

    protected int getCount(string colName)
    {        
        // Unknown names are stored with 0, so the entry exists for later reads and writes.
        if(!rubedCountDic.ContainsKey(colName))
        {
            rubedCountDic[colName] = 0;
            return 0;
        }

        return rubedCountDic[colName];
    }

    protected void setCount(string colName, int count)
    {
        rubedCountDic[colName] = count;
    }
        
    protected void rub(Collider2D col)
    {
        
        int count = getCount(col.name);
        // With rubCount 100, calls 1 to 100 each add one rub. From call 101 the collider is at its
        // limit, and every further hover runs the end handling again unless a subclass disables
        // the collider.
        if (count < rubCount)
        {
            setCount( col.name, count + 1);
            OnRub(col);
            playRubSound();
        }
        else
        {
            removeIndicator(col.gameObject.name);
            OnRubEnd(col);
        }
    }

    /// <summary>
    /// 碰撞体抹除，写逻辑
    /// </summary> 
    protected virtual void OnRub(Collider2D col)
    {
        if(OnRubEvent!=null)
        {
            OnRubEvent(this);
        }
    }

    protected virtual void OnRubEnd(Collider2D col)
    {
        if (OnRubSuccessEvent != null)
        {
            OnRubSuccessEvent(this);
        }
        
    }

    private void playRubSound()
    {
        // Half-second throttle: no new clip starts while an id is held, and clearRubSound stops
        // the clip and clears the id.
        if (string.IsNullOrEmpty(m_rubSoundId) && !string.IsNullOrEmpty(rubSoundpath))
        {
            m_rubSoundId = AudioManager.Instance.PlayMusic(rubSoundpath, 1f, false);
            StartCoroutine(clearRubSound());
        }
    }

    IEnumerator clearRubSound()
    {
        yield return new WaitForSeconds(0.5f);
        if (!m_rubSoundId.Equals(string.Empty))
        {
            AudioManager.Instance.StopMusicByGUID(m_rubSoundId);
            m_rubSoundId = string.Empty;
        }
    }

    public override void ResetStatus()
    {
        base.ResetStatus();
        rubedCountDic.Clear();
    }
}
