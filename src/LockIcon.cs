/*
 * Adds a lock overlay and an unlock flow to a UI element. If isLocked is true by Start, a lock
 * image is created as a child. While locked, a click that is not a real drag opens the mini shop
 * for shopType, and that shop's OnGetFree unlocks the icon. Broadcast messages also unlock icons,
 * either by shop type or all at once. Unlocking records unlockTime and id with UnlockManager,
 * removes the image and raises UnlockedAction.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class LockIcon : MonoBehaviour, IPointerClickHandler
{
    #region 需求类型
    [Header("Unlock Settting")]
    public string id;
    public Sprite lockSprite;
    public event Action<LockIcon> UnlockedAction;

    public UnlockManager.UnLockTime unlockTime;
    #endregion

    public Vector2 lockImgPos;//锁的位置：相对于父物体
    public float lockImgScale = 1f;//锁的尺寸：相对于父物体
    public int unlockCoins = 200;//解锁花费的金币
    public string clothImagePath = string.Empty;//服装图片路径，主要用于Kelly部落的服装效果处理

    protected Image m_lockImg;
    public Image lockImg
    {
        get { return m_lockImg; }
        set { m_lockImg = value; }
    }

    /// <summary>
    /// Must be set before Start for the lock image to appear at startup.
    /// </summary>
    private bool m_isLocked = false; //初始状态
    public bool isLocked
    {
        get { return m_isLocked; }
        set { m_isLocked = value; }
    }

    protected MiniShopController.ShopType m_shopType;
    public MiniShopController.ShopType shopType
    {
        get { return m_shopType; }
        set { m_shopType = value; }
    }

    #region lifecycle

    void OnEnable()
    {
        // Listens only while enabled, so disabled icons ignore unlock broadcasts.
        Messenger.AddListener("event_unlock_levels", UnLockLevels);
        Messenger.AddListener("event_unlock_tools", UnLockTools);
        Messenger.AddListener("event_unlock_full", UnLockFull);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("event_unlock_levels", UnLockLevels);
        Messenger.RemoveListener("event_unlock_tools", UnLockTools);
        Messenger.RemoveListener("event_unlock_full", UnLockFull);
    }

    // Use this for initialization
    void Start()
    {
        if (m_isLocked)
        {
            SetLocked();
        }
    }
    #endregion

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!m_isLocked) return;

        // Since && binds tighter than ||, a click counts if the pointer is not dragging. It also
        // counts if the last move was under 1.1 and the pointer ended under 12 units from where it
        // was pressed.
        if (!eventData.dragging || eventData.delta.magnitude < 1.1 && Vector2.Distance(eventData.pressPosition, eventData.position) < 12)
        {
            // TopCanvas is preferred as the shop's parent, with Canvas as the fallback.
            GameObject canvasObj = GameObject.Find("/TopCanvas");
            if (canvasObj == null)
            {
                canvasObj = GameObject.Find("/Canvas");
            }

            var miniShop = MiniShopController.ShowMiniShop(canvasObj.transform, m_shopType);

            // Each click adds a handler to the shop instance it just opened.
            miniShop.OnGetFree += () =>
            {
                SetUnlocked();
            };
        }
    }

    #region 各种解锁方式
    /// <summary>
    /// 解锁所有关卡
    /// </summary>
    private void UnLockLevels()
    {
        if (m_shopType == MiniShopController.ShopType.Levels)
        {
            SetUnlocked();
        }
    }

    /// <summary>
    /// 解锁工具
    /// </summary>
    private void UnLockTools()
    {
        if (m_shopType == MiniShopController.ShopType.Tools)
        {
            SetUnlocked();
        }
    }

    private void UnLockFull()
    {
        // Ignores the shop type and unlocks every enabled icon.
        SetUnlocked();
    }

    void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        // A skipped reward leaves the icon locked.
        if (!isSkipped) SetUnlocked();
    }
    #endregion

    public void SetUnlocked()
    {
        // Saved on every call, even if the icon is already unlocked.
        UnlockManager.instance.SaveUnlock(unlockTime, id);

        if (m_lockImg)
        {
            Destroy(m_lockImg.gameObject);
            m_lockImg = null;
        }

        m_isLocked = false;
        if (UnlockedAction != null)
        {
            UnlockedAction(this);
        }
    }

    public void SetLocked()
    {
        // The guard means repeated calls add only one image, and nothing is created without a
        // sprite.
        if (m_lockImg == null && lockSprite != null)
        {
            var go = new GameObject("lockImg");
            m_lockImg = go.AddComponent<Image>();
            // The image ignores raycasts, so clicks reach this icon's own handler.
            m_lockImg.raycastTarget = false;
            m_lockImg.sprite = lockSprite;
            m_lockImg.rectTransform.SetParent(transform);
            // Position and scale are set after parenting, so they are relative to this icon.
            m_lockImg.transform.localPosition = lockImgPos;
            m_lockImg.transform.localScale = Vector3.one * lockImgScale;
            // Sizes the image to the sprite's pixel size. lockImgScale still applies on top of
            // that through localScale.
            m_lockImg.SetNativeSize();
        }
    }

}
