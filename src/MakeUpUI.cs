/*
 * Runs the makeup level by wiring four rub tools to follow-up steps and turning finished tools
 * into a star score. A lip or face rub opens a popup, and a successful popup finishes that tool.
 * An eyeshadow or eyelash rub, or the glasses tool, opens a row of second-level click tools that
 * paste styles onto the NPC's left or right side. Choosing in that row restores the main tools,
 * re-enables the zone's colliders and finishes the matching main tool one second later. replay
 * resets the NPC and removes saved face drawings.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using WelleRia.Data;

public class MakeUpUI : UIController
{
    public MakeupNpc makeupNpc;
    public SecondTools secondTools;
    public FaceBrushView brushView;
    public Transform  eyeZone;
    public Transform  eyeShadowZone;
    public Transform  eyeLashZone;
    public Transform  drawContentParent;
    public UIEffect characterEffect;

    [Header("tools")]
    public RubTool lipglossTool;
    public RubTool eyeshadowTool;
    public RubTool eyelashTool;
    public RubTool facebrushTool;

    private int m_pastersCount;

    protected override void Start()
    {
        base.Start();
        lipglossTool.OnRubSuccessEvent += onRubLipSuccess;
        eyeshadowTool.OnRubSuccessEvent += onRubEyeSuccess;
        eyelashTool.OnRubSuccessEvent += onRubEyeLashSuccess;
        facebrushTool.OnRubSuccessEvent += onRubFaceSuccess;

        brushView.OnClose += checkFaceBrush;

        // Invoke calls initTools by its name string 0.1 s later, so renaming that method breaks
        // this silently.
        Invoke("initTools", 0.1f);
		showBook(GameData.Instance.CurrentLevelId, "Makeup/hannah27", 9f, 1f);
    }

    void initTools()
    {
        BaseTool tool1=getTool("tool1");
        // Each finished main tool bursts particles: the eye tools at eyeZone, tool5 at the
        // character effect.
        tool1.OnFinished+=(tool)=>{
            showToolParticles(eyeZone.position);
        };

        BaseTool tool3=getTool("tool3");
        tool3.OnFinished+=(tool)=>{
            showToolParticles(eyeZone.position);
        };

        BaseTool tool4=getTool("tool4");
        tool4.OnFinished+=(tool)=>{
            showToolParticles(eyeZone.position);
        };

        BaseTool tool5=getTool("tool5");
        tool5.OnFinished+=(tool)=>{
            showToolParticles(characterEffect.transform.position);
        };

        // Of the main tools, only tool5 is locked here, behind the Levels shop.
        string toolLock5Id = getMainToolLockId(tool5);
        lockTool(tool5, toolLock5Id, MiniShopController.ShopType.Levels);
    }

    public override void StartGame()
    {
        toolsPlate.popTools();
        UIButton.ShowUIButton();
        characterEffect.show();
    }

    //replay
    public override void replay()
    {
        base.replay();
        makeupNpc.reset();
        removeDrawContent();
    }

    public void showGlasses()
    {
        toolsPlate.hideTools();
        // The counter restarts each time the glasses row opens, so the paste sounds play on the
        // first paste of each session.
        m_pastersCount = 0;
        Transform container = secondTools.loadSecondTools("secondTools/Glasses");
        ToolsImageLoader toolsLoader = container.GetComponent<ToolsImageLoader>();
        toolsLoader.OnSelectItem += OnSelectPaster;
        // The same setup is used in each row: every click tool targets the zone's colliders and
        // gets a 1-based toolIndex that picks the NPC attachment. Odd loop indexes (toolIndex 2,
        // 4, 6…) are locked behind the Tools shop.
        CollisionClickTool[] tools = container.GetComponentsInChildren<CollisionClickTool>();
        for (int i = 0; i < tools.Length; i++)
        {
            CollisionClickTool tool1 = tools[i];
            tool1.collidersContainer = eyeZone;
            tool1.updateContainer();
            tool1.toolIndex = i + 1;
            tool1.OnPastered += onPastered;

            if (i % 2 == 1)
            {
                string toolLockId = getSecondToolLockId(tool1);
                lockTool(tool1, toolLockId, MiniShopController.ShopType.Tools);
            }
        }

        secondTools.popTools();
    }

    public void onPastered(CollisionClickTool tool, Collider2D col)
    {
        m_pastersCount++;
        // The loader is looked up fresh on each paste; if none is found, only the select button is
        // skipped.
        ToolsImageLoader toolsLoader = secondTools.GetComponentInChildren<ToolsImageLoader>();
        if (toolsLoader != null)
        {
            toolsLoader.showSelectBtn();
        }

        // A collider named eyeL sets the left eye; any other name sets the right.
        if (col.name.Equals("eyeL"))
        {
            makeupNpc.setLeftEye(tool.toolIndex);
        }
        else
        {
            makeupNpc.setRightEye(tool.toolIndex);
        }

        if(m_pastersCount==1)
        {
            AudioManager.Instance.PlaySoundEffect("Makeup/endoscope_nose_pick");
			AudioManager.Instance.PlaySoundEffect("Spa/hannah21");
        }
    }

    void OnSelectPaster()
    {
        toolsPlate.popTools();
        secondTools.hideTools();

        // Pasting disabled these colliders; turning them back on makes the zone usable again.
        Collider2D[] colliders = eyeZone.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in colliders)
        {
            col.enabled = true;
        }

        // tool1 finishes 1 s later through delayFinish; tool3 and tool4 follow the same pattern
        // for eyeshadow and eyelashes.
        StartCoroutine(delayFinish("tool1", 1f));
    }

    void onRubLipSuccess(RubTool tool)
    {
        Indicators.Instance.removeIndicators();

        // Drag stays off while the popup is open; a failed popup turns it back on, and a
        // successful one finishes the tool.
        tool.SetDragEnable(false);
        tool.drag.BackPosition();
        showLipglossView(tool.drag.triggerPos.position);
    }

    void showLipglossView(Vector3 pos)
    {
        GameObject lipView = GameObject.Instantiate(Resources.Load<GameObject>("popView/lipglossView"));
        // The popup is parented under the root object named Canvas, keeping its local layout.
        lipView.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        LipglossView lipglossView = lipView.transform.GetComponent<LipglossView>();
        lipglossView.OnClose += () =>
        {
            if(lipglossView.success)
            {
                makeupNpc.changeLip(true);
                lipglossTool.finishTool();
            }
            else
            {
                lipglossTool.SetDragEnable(true);
            }
        };
        // OnClose decides the outcome; the popup object is destroyed only later, in OnCloseEnd.
        lipglossView.OnCloseEnd += () =>
        {
            Destroy(lipglossView.gameObject);
        };

        lipglossView.show(pos);
    }

    void onRubEyeSuccess(RubTool tool)
    {
        Indicators.Instance.removeIndicators();

        tool.SetDragEnable(false);
        tool.drag.BackPosition();
        showEyeShadows();
    }

    void showEyeShadows()
    {
        toolsPlate.hideTools();
        Transform container = secondTools.loadSecondTools("secondTools/EyeShadows");
        var eyeshadowLoader = container.GetComponent<ToolsImageLoader>();
        eyeshadowLoader.OnSelectItem += OnSelectEyeShadow;
        CollisionClickTool[] tools = container.GetComponentsInChildren<CollisionClickTool>();
        for (int i = 0; i < tools.Length; i++)
        {
            CollisionClickTool tool1 = tools[i];
            tool1.collidersContainer = eyeShadowZone;
            tool1.updateContainer();
            tool1.toolIndex = i + 1;
            tool1.OnPastered += onEyeShadowPastered;

			if (i % 2 == 1)
            {
                string toolLockId = getSecondToolLockId(tool1);
                lockTool(tool1, toolLockId, MiniShopController.ShopType.Tools);
            }

        }
       
        secondTools.popTools();
    }

    /// <summary>
    /// Unlike onPastered, this keeps no paste counter and plays no sound.
    /// </summary>
    public void onEyeShadowPastered(CollisionClickTool tool, Collider2D col)
    {
        ToolsImageLoader toolsLoader = secondTools.GetComponentInChildren<ToolsImageLoader>();
        if (toolsLoader != null)
        {
            toolsLoader.showSelectBtn();
        }

        if (col.name.Equals("eyeshadowL"))
        {
            makeupNpc.setLeftEyeShadow(tool.toolIndex);
        }
        else
        {
            makeupNpc.setRightEyeShadow(tool.toolIndex);
        }
    }

    void OnSelectEyeShadow()
    {
        toolsPlate.popTools();
        secondTools.hideTools();

        Collider2D[] colliders = eyeShadowZone.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in colliders)
        {
            col.enabled = true;
        }

        StartCoroutine(delayFinish("tool3", 1f));
    }

    void onRubEyeLashSuccess(RubTool tool)
    {
        Indicators.Instance.removeIndicators();

        tool.SetDragEnable(false);
        tool.drag.BackPosition();
        showEyeLash();
    }

    void showEyeLash()
    {
        toolsPlate.hideTools();
        Transform container = secondTools.loadSecondTools("secondTools/EyeLashes");
        var eyelashLoader = container.GetComponent<ToolsImageLoader>();
        eyelashLoader.OnSelectItem += OnSelectEyeLash;
        CollisionClickTool[] tools = container.GetComponentsInChildren<CollisionClickTool>();
        for (int i = 0; i < tools.Length; i++)
        {
            CollisionClickTool tool1 = tools[i];
            tool1.collidersContainer = eyeLashZone;
            tool1.updateContainer();
            tool1.toolIndex = i + 1;
            tool1.OnPastered += onEyeLashPastered;

            if (i % 2 == 1)
            {
                string toolLockId = getSecondToolLockId(tool1);
                lockTool(tool1, toolLockId, MiniShopController.ShopType.Tools);
            }
        }

        secondTools.popTools();
    }

    public void onEyeLashPastered(CollisionClickTool tool, Collider2D col)
    {
        ToolsImageLoader toolsLoader = secondTools.GetComponentInChildren<ToolsImageLoader>();
        if (toolsLoader != null)
        {
            toolsLoader.showSelectBtn();
        }

        if (col.name.Equals("eyeLashL"))
        {
            makeupNpc.setLeftEyeLash(tool.toolIndex);
        }
        else
        {
            makeupNpc.setRightEyeLash(tool.toolIndex);
        }
    }

    void OnSelectEyeLash()
    {
        toolsPlate.popTools();
        secondTools.hideTools();
        Collider2D[] colliders = eyeLashZone.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in colliders)
        {
            col.enabled = true;
        }

        StartCoroutine(delayFinish("tool4", 1f));
    }

    void onRubFaceSuccess(RubTool tool)
    {
        Indicators.Instance.removeIndicators();

        tool.SetDragEnable(false);
        tool.drag.BackPosition();
        brushView.show(tool.drag.triggerPos.position);
        // Old drawings are cleared before the brush opens, so after a success only the new drawing
        // remains under drawContentParent.
        removeDrawContent();
    }

    private void removeDrawContent()
    {
        if (drawContentParent.childCount > 0)
        {
            // Destroy is deferred, so childCount stays the same through the loop and every child
            // is removed.
            for (int i = 0; i < drawContentParent.childCount; i++)
            {
                Destroy(drawContentParent.GetChild(i).gameObject);
            }
        }
    }
    
    void checkFaceBrush()
    {
        if (brushView.success)
        {
            // The drawing moves under drawContentParent and brushView drops its reference, so the
            // drawing outlives the view until removeDrawContent; a failed brush leaves the tool
            // unfinished.
            brushView.drawContent.transform.SetParent(drawContentParent, false);
            brushView.drawContent.changePainterSortLayer();
            brushView.drawContent = null;
            facebrushTool.finishTool();
        }
    }

    IEnumerator delayFinish(string toolName, float delay)
    {
        yield return new WaitForSeconds(delay);
        var tool = getTool(toolName);

        // A name that getTool doesn't find is ignored.
        if (tool != null)
        {
            tool.finishTool();
        }

    }

    protected override void onToolDone(string toolName)
    {
        // Tools whose names start with lipTool or brushTool are not passed on to the base class.
        if(toolName.StartsWith("lipTool")||toolName.StartsWith("brushTool"))
        {
            return;
        }

        base.onToolDone(toolName);
    }

    protected override int getLevelStar()
    {
        // Example: 5 finished tools give 3 stars, 3 or 4 give 2, 1 or 2 give 1, and 0 or more than
        // 5 give 0.
        if (toolsFinishedCount == 5)
            return 3; 
        else if (toolsFinishedCount >= 3 && toolsFinishedCount <= 4)
            return 2; 
        else if (toolsFinishedCount >= 1 && toolsFinishedCount <= 2)
            return 1; 
        else
            return 0;

    }

    public override void levelDone()
    {
        base.levelDone();
    }
}
