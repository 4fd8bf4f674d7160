/*
 * Runs a lip makeup popup whose three tools unlock in order. An "event_tool_done" message naming
 * tool1 or tool2 unlocks the next tool, and that listener is registered only while the view is
 * enabled. A tool whose tween ends in the finished state is locked, and tool3 finishing marks
 * success and closes the view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class LipglossView : PopView 
{
    public Transform pencilTips;

    public LipMakeUpTool tool1;
    public LipMakeUpTool tool2;
    public LipMakeUpTool tool3;

    private bool m_success = false;

    public bool success
    {
        get { return m_success; }
    }

    void OnEnable()
    {
        Messenger.AddListener<string>("event_tool_done", onToolDone);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<string>("event_tool_done", onToolDone);
    }

    private void onToolDone(string toolName)
    {
        // Done messages for tool3, or for any other name, change nothing.
        if (toolName.Equals(tool1.toolName))
        {
            tool2.SetUnlocked();
        }
        else if (toolName.Equals(tool2.toolName))
        {
            tool3.SetUnlocked();
        }
        else if (toolName.Equals(tool3.toolName))
        {

        }
    }

    protected override void Start() 
    {
        base.Start();
        EventTriggerListener.Get(transform.FindChild("content/closeBtn").gameObject).OnDown += (go, eventData) =>
        {
            OnClickClose();
        };
        hidePencilTips();

        StartCoroutine(initTools());
    }

    private IEnumerator initTools()
    {
        yield return new WaitForSeconds(0.1f);
        tool1.OnToolTweenOver += OnToolTweenOver;
        tool2.OnToolTweenOver += OnToolTweenOver;
        tool3.OnToolTweenOver += OnToolTweenOver;

        // tool1 is locked only if it is already finished. tool2 and tool3 always start locked
        // until the done messages unlock them.
        if (tool1.toolFinished)
        {
            tool1.SetLocked();
        }

        tool2.SetLocked();
        tool3.SetLocked();
    }

    private void OnToolTweenOver(BaseTool tool)
    {
        if (tool.toolFinished)
        {
            tool.SetLocked();

            // Only the last tool's completion counts as success; the earlier tools are just
            // locked.
            if (tool == tool3)
            {
                m_success = true;
                hide();
            }
        }
    }

    private void OnClickClose()
    {
        hide();
    }

    public void showPencilTips()
    {
        pencilTips.gameObject.SetActive(true);
    }

    public void hidePencilTips()
    {
        pencilTips.gameObject.SetActive(false);
    }
}
