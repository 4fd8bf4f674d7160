/*
 * Shows a character skeleton while the tool is dragged. When the tool first hovers an enabled
 * collider, it runs a timed finish: the light board shows for keepTime seconds, then the
 * configured sound and voice play. After that the skeleton is hidden, and the tool is finished,
 * disabled for dragging and sent back to its position. m_IsChecking stops a second hover from
 * starting another timer until the first one ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 遮罩工具类
/// </summary>
public class MaskTool : CollisionTriggerTool
{
    public CharacterSkeleton skeleton;
    /// <summary>
    /// 找到目标时播放的语音
    /// </summary>
    public string findTargetVoicePath;
    
    /// <summary>
    /// 找到目标时播放的音效
    /// </summary>
    public string findTargetSoundPath;
    /// <summary>
    /// True from the hover that starts delayFinishTool until that coroutine's last step.
    /// </summary>
    private bool m_IsChecking;
    /// <summary>
    /// 放大镜保持显示时间，放大镜保持显示时间结束后播放结束语音
    /// </summary>
    public float keepTime = 4;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {

        foreach (Collider2D c in hoverObjs)
        {
            if (c.enabled && !m_IsChecking)
            {
                m_IsChecking = true;
                StartCoroutine(delayFinishTool());
                break;
            }
        }
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        skeleton.gameObject.SetActive(true);
        skeleton.reset();
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        skeleton.gameObject.SetActive(false);
    }

    IEnumerator delayFinishTool()
    {
        skeleton.showLightBoard = true;
        yield return new WaitForSeconds(keepTime);

        // Null or empty paths are skipped; the voice goes through the same sound-effect call as
        // the sound.
        if (findTargetSoundPath!=null && !findTargetSoundPath.Equals(string.Empty))
        { 
            AudioManager.Instance.PlaySoundEffect(findTargetSoundPath);
        }

        if (findTargetVoicePath != null && !findTargetVoicePath.Equals(string.Empty))
        {
            AudioManager.Instance.PlaySoundEffect(findTargetVoicePath);
        }

        skeleton.showLightBoard = false;
        // Called directly, with no drag or event data, to hide the skeleton the same way a drag
        // end does.
        OnDragToolEnd(null,null);
        finishTool();
        SetDragEnable(false);
        m_drag.BackPosition();
        m_IsChecking = false;
    }
}
