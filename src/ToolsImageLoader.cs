/*
 * Puts a sprite from Resources, named imagePrefix plus a 1-based index, into each child slot of
 * content. It keeps a done button at zero scale until showSelectBtn grows it, and pressing the
 * button invokes OnSelectItem.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class ToolsImageLoader : MonoBehaviour 
{
    public Transform content; 
    public string imagePrefix = string.Empty;
    public Action OnSelectItem;
    private Transform doneBtn;

    void Start()
    {
        doneBtn = transform.FindChild ("done");
        doneBtn.localScale = Vector3.zero;
        EventTriggerListener.Get (doneBtn.gameObject).OnDown += delegate {
            OnClickDone();
        };

        loadImage ();
    }

    void OnClickDone()
    {
        if (OnSelectItem != null)
        {
            OnSelectItem();
        }
    }

    void loadImage()
    {
        // An empty prefix leaves every slot image unchanged.
        if (!imagePrefix.Equals (string.Empty)) {
            int childCount = content.childCount;
            for (int i = 0; i < childCount; i++) {
                Transform itemBg = content.GetChild (i).GetChild (0);
                // With the prefix "tool", slot 0 shows "tool1" and slot 1 shows "tool2".
                itemBg.GetComponent<Image> ().sprite = Resources.Load<Sprite> (imagePrefix + (i + 1));
            }
        }
    }

    public void showSelectBtn()
    {
        doneBtn.DOScale (Vector3.one, 0.5f);
    }
}
