/*
 * A drag tool that puts the sports outfit on the character. While it is dragged it shows the cloth
 * bottom, shifts the stars and changes the mirror sprite; when the drag tween ends it puts them
 * back. Hovering over an enabled collider applies the outfit and tells TrainingDressUI. init
 * chooses between the already-worn state and a fresh draggable state. It reads the sprite saved in
 * Start, so Start has to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClothsTool : CollisionTriggerTool {

    public TrainingDressUI dressUI;
    public Image clothBottom;
    public Transform stars;

    public SpriteRenderer mirrorRender;
    public Sprite bottomSpriteAfter;
    public Sprite mirrorSprite1;
    public Sprite mirrorSprite2;
    public Sprite mirrorSprite3;

    /// <summary>
    /// This is saved in Start so init can restore it when the outfit is not worn yet.
    /// </summary>
    private Sprite bottomSpriteBefore;

    private bool m_isWearOn;

    protected override void Start() {
        base.Start();

        bottomSpriteBefore = clothBottom.sprite;
    }

    public void init(bool isWearOn) {
        m_isWearOn = isWearOn;

        if (m_isWearOn) {
            OnWearSport();
        } else {
            // Returns the tool to its idle spot at the local origin, with its default sprite at
            // native size, and makes it draggable again. This is the path for a first visit and
            // for a replay.
            tool_default_Image.gameObject.SetActive(true);
            tool_default_Image.transform.localPosition = Vector3.zero;
            tool_default_Image.sprite = m_tool_default_sprite;
            tool_default_Image.SetNativeSize();
            SetDragEnable(true);
            SetTouchEnable(true);
            m_drag.enabled = true;
            m_isDragTool = false;

            clothBottom.sprite = bottomSpriteBefore;
            mirrorRender.sprite = mirrorSprite1;
            clothBottom.gameObject.SetActive(false);
        }
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData) {
        base.OnDragToolBegin(drag, eventData);
        clothBottom.gameObject.SetActive(true);
        stars.localPosition = new Vector3(-40f, 0f);
        mirrorRender.sprite = mirrorSprite2;
        dressUI.onDragClothBegin();
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag) {
        base.OnDragToolTweenOver(drag);
        clothBottom.gameObject.SetActive(false);
        stars.localPosition = Vector3.zero;
        mirrorRender.sprite = mirrorSprite1;
    }

    protected override void OnToolHover(Collider2D[] hoverObjs) {
        // Only the first enabled collider in the hover list counts. The break stops the outfit
        // from being applied more than once in a single hover.
        foreach (var col in hoverObjs) {
            if (col.enabled) {
                wearCloths(col);
                break;
            }
        }
    }

    void wearCloths(Collider2D col) {
        removeIndicator(col.name);

        OnWearSport();

        dressUI.wearSportsuit();
    }

    /// <summary>
    /// Dragging and touching are both switched off here, so once the outfit is on the tool cannot
    /// be used again until init resets it.
    /// </summary>
    void OnWearSport() {
        SetDragEnable(false);
        SetTouchEnable(false);
        m_drag.enabled = false;
        tool_default_Image.gameObject.SetActive(false);
        clothBottom.gameObject.SetActive(true);
        clothBottom.sprite = bottomSpriteAfter;
        mirrorRender.sprite = mirrorSprite3;
    }
}
