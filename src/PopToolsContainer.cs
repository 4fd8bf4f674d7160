/*
 * Builds a horizontal row of selectable images and reports which one is pressed. loadItems clones
 * a hidden prototype per item, loads its sprite by prefix and number, and widens the content to
 * fit. Pressing an item highlights it and raises OnSelectItem with its name and 0-based index.
 * showToolsAnimation slides the content across and blocks clicks until the slide ends, and
 * removeItems clears the row.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class PopToolsContainer : MonoBehaviour
{
    public RectTransform viewport;
    public RectTransform content;
    public Image itemProto;
    public event Action<string, int> OnSelectItem;

    private Vector3 m_itemScale = Vector3.one;
    private bool m_clickEnable;
    private Image m_selectedItem;

    void Start()
    {
        itemProto.gameObject.SetActive(false);
    }

    public void loadItems(int itemCount, string itemName, string imagePrefix, float itemSpan = 0)
    {
        float contentWidth = 0;
        // Width adds each item's width plus itemSpan, so it includes one trailing span: 3 items
        // 100 wide with span 10 give 330.
        float contentHeight = content.sizeDelta.y;
        for (int i = 0; i < itemCount; i++)
        {
            var itemMask = Instantiate(itemProto);
            itemMask.transform.SetParent(content, false);
            itemMask.gameObject.SetActive(true);
            itemMask.name = itemName + i;
            // Sprites are 1-based: item 0 loads imagePrefix + 1, while its name and itemIndex use
            // the 0-based i.
            itemMask.sprite = Resources.Load<Sprite>(imagePrefix + (i + 1));
            itemMask.SetNativeSize();
            m_itemScale = Vector3.one*0.7f;
            itemMask.transform.localScale = m_itemScale;

            itemMask.transform.GetComponent<ClickItem>().itemIndex = i;
            EventTriggerListener item = EventTriggerListener.Get(itemMask.gameObject);
            item.showEffect = false;
            item.OnDown += OnClickItem;
            contentWidth += itemMask.rectTransform.sizeDelta.x + itemSpan;
        }

        content.sizeDelta = new Vector2(contentWidth, contentHeight);
        content.GetComponent<HorizontalLayoutGroup>().spacing = itemSpan;
        m_clickEnable = true;
    }

    void OnClickItem(GameObject go, PointerEventData eventData)
    {
        // Presses are ignored while the slide runs or the component is disabled; an item with
        // itemIndex below 0 still gets highlighted but raises no event.
        if (!m_clickEnable || !enabled)
            return;
        selectItem(go.GetComponent<Image>());
        var clickItem = go.transform.GetComponent<ClickItem>();
        if (OnSelectItem != null&&clickItem.itemIndex>-1)
        {
            OnSelectItem(go.name, clickItem.itemIndex);
        }
    }

    void selectItem(Image item)
    {
        //cancel last one
        if (m_selectedItem != null)
        {
            m_selectedItem.color = new Color(1, 1, 1);
            m_selectedItem.transform.localScale = m_itemScale;
        }

        //select this one
        item.color = new Color(0.58f, 0.58f, 0.58f);
        // The highlight is a grey tint at 1.1 times the base scale, which is 0.77 after loadItems.
        item.transform.localScale = m_itemScale * 1.1f;
        m_selectedItem = item;

    }

    public void removeItems()
    {
        //Destroy items.
        for (int i = 1; i < content.childCount; i++)
        {
            // Index 0 is kept; Destroy is deferred, so childCount doesn't shrink during the loop.
            Destroy(content.GetChild(i).gameObject);
        }

        content.sizeDelta = new Vector2(0, content.sizeDelta.y);
        m_selectedItem = null;
    }

    public void showToolsAnimation()
    {
        Vector2 from = content.anchoredPosition;
        Vector2 to = content.anchoredPosition;
        RectTransform viewPort = transform as RectTransform;
        // The slide covers half the overflow past this object's width on each side: content 1000
        // wide in an 800-wide object moves from -100 to 100.
        to.x = (content.sizeDelta.x - viewPort.sizeDelta.x)/2;
        from.x = -to.x;

        m_clickEnable = false;
        content.anchoredPosition = from;
        content.DOKill();
        content.DOAnchorPos(to, 1.5f).OnComplete(() =>
        {
            m_clickEnable = true;
        });
    }
}
