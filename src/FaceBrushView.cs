/*
 * Runs a face-painting popup. Choosing a brush tool fills popToolsContainer with that category's
 * items. Picking an item either sets up line drawing on one of two heart painters or loads a gem
 * or paillette sprite from streaming assets. m_PopType holds the open category, and m_drawEnable
 * gates Update, which turns a press-and-drag into painter strokes with a looping sound.
 * Odd-indexed items may be locked through UnlockManager. hide clears the category, turns drawing
 * off and empties the container.
 */
using UnityEngine;
using DG.Tweening;

public class FaceBrushView : PopView 
{
    public PopToolsContainer popToolsContainer;
    public Transform drawContentProto;
    public Transform handTips;

    public Transform tools;

    /// <summary>
    /// Twenty palette entries are written as 0–255 channels and divided by 255 into Unity's 0–1
    /// range. The same array becomes both painters' colorful palette and is indexed by the eye-line
    /// item index.
    /// </summary>
    private static Color[] colors =
    {
        new Color(255, 0, 0, 255) / 255,
        new Color(0, 206, 255, 255) / 255,
        new Color(255, 81, 61, 255) / 255,
        new Color(255, 0, 120, 255) / 255,
        new Color(0, 232, 197, 255) / 255,
        new Color(255, 145, 195, 255) / 255,
        new Color(255, 0, 229, 255) / 255,
        new Color(0, 232, 112, 255) / 255,
        new Color(164, 24, 103, 255) / 255,
        new Color(178, 0, 255, 255) / 255,
        new Color(113, 232, 84, 255) / 255,
        new Color(113, 11, 157, 255) / 255,
        new Color(122, 0, 255, 255) / 255,
        new Color(232, 230, 84, 255) / 255,
        new Color(41, 47, 181, 255) / 255,
        new Color(42, 0, 255, 255) / 255,
        new Color(255, 175, 61, 255) / 255,
        new Color(33, 158, 192, 255) / 255,
        new Color(0, 148, 255, 255) / 255,
        new Color(176, 24, 49, 255) / 255,
    };

    private DrawContent m_drawContent;
    public DrawContent drawContent
    {
        get
        {
            return m_drawContent;
        }
        set
        {
            m_drawContent = value;
        }
    }

    /// <summary>
    /// None means no list is open. showPopToolsByType compares against this value to skip reloading
    /// the category that is already shown.
    /// </summary>
    private PopType m_PopType = PopType.None;

    private bool m_success = true;
    public bool success
    {
        get { return m_success; }
    }

    protected override void Start() 
    {
        base.Start();

        EventTriggerListener.Get(transform.FindChild("content/okBtn").gameObject).OnDown += (go, eventData) =>
        {
            OnClickClose();
        };

        popToolsContainer.OnSelectItem += OnSelectItem;

        OnShowEnd += () =>
        {
            showPopToolsByType(PopType.EyeLine1);
        };

        createDrawContent();
    }

    private void OnClickClose()
    {
        hide();
    }

    private void createDrawContent()
    {
        // Start and show both call this method, but the null check means only the first call
        // creates the clone.
        if (m_drawContent == null)
        {
            Transform drawContentTransform = Instantiate(drawContentProto);
            drawContentTransform.SetParent(drawContentProto.parent, false);
            drawContentTransform.name = "drawContent";
            m_drawContent = drawContentTransform.GetComponent<DrawContent>();

            m_drawContent.bigHeartPainter.paintColorful = colors;
            m_drawContent.smallHeartPainter.paintColorful = colors;
        }
    }

    public override void show(Vector3 startPos)
    {
        base.show(startPos);
        createDrawContent();
    }

    public override void hide()
    {
        base.hide();
        m_PopType = PopType.None;
        m_drawEnable = false;
        popToolsContainer.removeItems();
    }

    public void OnToolStart(BaseTool tool)
    {
        // The tool is made undraggable and snapped back to its start before its item list is
        // shown.
        tool.SetDragEnable(false);
        tool.drag.BackImmediate();
        showPopTools(tool);
    }

    public void OnClickTool(BaseTool tool)
    {
        showPopTools(tool);
    }

    private void showPopTools(BaseTool tool)
    {
        // A tool name matching none of the four leaves the current list and category unchanged.
        if (tool.toolName.Equals("brushTool1"))
        {
            showPopToolsByType(PopType.EyeLine1);
        }
        else if (tool.toolName.Equals("brushTool2"))
        {
            showPopToolsByType(PopType.EyeLine2);
        }
        else if (tool.toolName.Equals("brushTool3"))
        {
            showPopToolsByType(PopType.Paillette);
        }
        else if (tool.toolName.Equals("brushTool4"))
        {
            showPopToolsByType(PopType.Gem);
        }
    }

    public enum PopType
    {
        None,
        EyeLine1,
        EyeLine2,
        Paillette,
        Gem
    }

    private void showPopToolsByType(PopType type)
    {
        // Re-selecting the open category keeps the current list, the drawing flag and the chosen
        // item as they are.
        if (m_PopType == type)
        {
            return;
        }
        m_PopType = type;
        // Drawing stays off until an item of the new category is selected in OnSelectItem.
        m_drawEnable = false;
        popToolsContainer.removeItems();

        if (type == PopType.EyeLine1)
        {
            // Eye-line lists hold 21 items against 20 palette colors, so the extra item at index
            // 20 selects the colorful line in OnSelectItem.
            popToolsContainer.loadItems(21, "brush_eyeLine1_", "color/colour_", 20);
        }
        else if (type == PopType.EyeLine2)
        {
            popToolsContainer.loadItems(21, "brush_eyeLine2_", "color/colour_", 20);
        }
        else if (m_PopType == PopType.Paillette)
        {
            popToolsContainer.loadItems(10, "brush_paillette_", "paillettes/paillette_tool_", 20);
        }
        else if (m_PopType == PopType.Gem)
        {
            popToolsContainer.loadItems(20, "brush_gem_", "gems/gemtool_", 20);
        }

        // Locks are applied after loading so they attach to the freshly created ClickItem
        // children.
        lockTools();
        popToolsContainer.showToolsAnimation();
    }

    private void OnSelectItem(string itemName, int index)
    {
        // A locked item is ignored entirely: the painter, the sprites and the drawing flag keep
        // their previous state.
        if (isItemLocked(itemName, index, MiniShopController.ShopType.Tools, UnlockManager.UnLockTime.UnLockInTime))
        {
            return;
        }

        if (m_PopType == PopType.EyeLine1 || m_PopType == PopType.EyeLine2)
        {
            m_drawEnable = true;
            RenderTexturePainter painter;

            if (m_PopType == PopType.EyeLine1)
            {
                painter = m_drawContent.bigHeartPainter;
            }
            else
            {
                painter = m_drawContent.smallHeartPainter;
            }

            // Indices 0–19 pick a solid color, for example index 3 draws with colors[3]. Index 20
            // falls outside the array and switches to the multicolor line.
            if (index < colors.Length)
            {
                painter.paintType = RenderTexturePainter.PaintType.DrawLine;
                painter.penColor = colors[index];
            }
            else
            {
                painter.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
            }
            showHandTips(painter.transform.position + new Vector3(0, 0, 0));
        }
        else if (m_PopType == PopType.Gem)
        {
            // Item indices start at 0 but the files are numbered from 1, so index 0 loads
            // gem_1.png onto the gem object.
            string url = "MakeUp/gemsWear/gem_" + (index + 1) + ".png";
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, url, m_drawContent.gem.gameObject, null));
        }
        else if (m_PopType == PopType.Paillette)
        {
            string url = "MakeUp/paillettesWear/paillette_" + (index + 1) + ".png";
            StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, url, m_drawContent.paillette.gameObject, null));
            AudioManager.Instance.PlaySoundEffect("Makeup/colorspray_use");
        }
    }

    private Vector3 m_mousePressPos;
    private bool m_isMouseMoved = false;
    private bool m_drawEnable = false;
    private string m_dragingToolSoundId = string.Empty;
    
	/// <summary>
	/// Runs only while drawing is enabled. The press position is recorded, and a stroke starts only
	/// after the pointer moves more than 10 pixels from it, so a plain tap never paints.
	/// </summary>
	private void Update () 
	{
        if (!m_drawEnable)
            return;

        if (Input.GetMouseButtonDown(0) && !m_isMouseMoved)
        {
            m_mousePressPos = Input.mousePosition;
        }

        if(Input.GetMouseButton(0))
        {
            if(!m_isMouseMoved && Vector3.Distance(Input.mousePosition, m_mousePressPos) > 10)
            {
                m_isMouseMoved = true;
                // The looping sound's id is kept so that the release can stop exactly that
                // instance.
                m_dragingToolSoundId = AudioManager.Instance.PlayMusic("Makeup/eyeliner_use", 1, true);
            }
            if(m_isMouseMoved)
            {
                doDraw(Input.mousePosition);
            }
        }

        // Only a release that ends a real drag stops the sound and closes the stroke; a tap is
        // ignored.
        if (Input.GetMouseButtonUp(0) && m_isMouseMoved)
        {
            if (!string.IsNullOrEmpty(m_dragingToolSoundId))
            {
                AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
                m_dragingToolSoundId = string.Empty;
            }
            m_isMouseMoved = false;
            endDraw();
        }
	}

    private void doDraw(Vector3 screenPos)
    {
        // Any category other than EyeLine1 goes to the small painter. Update calls this only while
        // drawing is enabled, and OnSelectItem enables drawing only for the two eye-line
        // categories.
        if (m_PopType == PopType.EyeLine1)
        {
            m_drawContent.bigHeartPainter.Drawing(screenPos);
        }
        else
        {
            m_drawContent.smallHeartPainter.Drawing(screenPos);
        }
    }

    private void endDraw()
    {
        if (m_PopType == PopType.EyeLine1)
        {
            m_drawContent.bigHeartPainter.EndDraw();
        }
        else
        {
            m_drawContent.smallHeartPainter.EndDraw();
        }
    }

    private void showHandTips(Vector3 startPos)
    {
        handTips.gameObject.SetActive(true);
        handTips.DOKill();
        handTips.position = startPos;
        // Kills any earlier tween so the hint restarts cleanly. The hand then moves 0.3 units
        // right over 0.5 s and back as a two-loop yoyo, and is hidden when done.
        handTips.DOMove(startPos + new Vector3(0.3f, 0, 0), 0.5f).SetLoops(2, LoopType.Yoyo)
            .OnComplete(() =>
            {
                handTips.gameObject.SetActive(false);
            });
    }

    private void lockTools()
    {
        // Each ClickItem under the container's content is checked, using its object name and its
        // index as the unlock key.
        ClickItem[] items = popToolsContainer.content.GetComponentsInChildren<ClickItem>();
        foreach(ClickItem item in items)
        {
            if (isItemLocked(item.name, item.itemIndex, MiniShopController.ShopType.Tools, UnlockManager.UnLockTime.UnLockInTime))
            {
                lockItem(item.transform, item.name, MiniShopController.ShopType.Tools, UnlockManager.UnLockTime.UnLockInTime);
            }
        }
    }

    private bool isItemLocked(string itemName, int itemIndex, MiniShopController.ShopType shopType, UnlockManager.UnLockTime unLockTime)
    {
        // Even indices are never locked. Only odd ones, such as index 3 (3 % 2 == 1), are looked
        // up in UnlockManager.
        if (itemIndex % 2 == 0)
        {
            return false;
        }
        return UnlockManager.instance.Islocked(unLockTime, itemName, shopType);
    }

    private void lockItem(Transform lockParent, string itemName, MiniShopController.ShopType shopType, UnlockManager.UnLockTime unLockTime)
    {
        // Each locked item gets a LockIcon keyed by its name and drawn at an offset of (30, -20).
        // Its unlock callback spawns the particle effect below at the icon's position.
        LockIcon icon = lockParent.gameObject.AddComponent<LockIcon>();
        icon.unlockTime = unLockTime;
        icon.lockSprite = Resources.Load<Sprite>("choose_lock");
        icon.id = itemName;
        icon.isLocked = true;
        icon.lockImgPos = new Vector3(30f, -20, 0);
        icon.shopType = shopType;
        icon.UnlockedAction += (LockIcon Icon) =>
        {
            Unlocked(Icon);
        };
    }

    private void Unlocked(LockIcon lockIcon)
    {
        GameObject particle = Instantiate(Resources.Load<GameObject>("particles_dress1"));
        particle.transform.SetParent(GameObject.Find("/GameLayer").transform, false);
        particle.transform.position = lockIcon.transform.position;
    }
}
