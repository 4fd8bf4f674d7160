/*
 * A popup that stacks one image per level into a growing list, loading the images one after
 * another. Start wires the close button, destroys the popup once the close effect ends, and starts
 * loading at index 1. Each load clones the prototype, fetches its picture from StreamingAssets,
 * grows the parent by the image height and then loads the next. Loading stops after index
 * imageCount.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PhotosPop : PopView
{

    public Transform imageProto;


    public RectTransform imageParent;

    private int m_loadIndex;

    static Action ho;

    public int imageCount = 5;

    protected override void Start()
    {
        //设置
        EventTriggerListener.Get(transform.FindChild("content/closeBtn").gameObject).OnDown += (go, eventData) => { OnClickClose(); };
        OnShowEnd += delegate()
        {


        };

        OnCloseEnd += delegate ()
        {
            Destroy( gameObject);

        };

        m_loadIndex = 1;
        loadImage();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void OnClickClose()
    {
     
        hide();
    }

    /// <summary>
    /// 加载图片
    /// </summary>
    private void loadImage()
    {
        if (m_loadIndex > imageCount)
        {
            return;
        }

        string url = string.Empty;
        // A completed level uses the plain file and other levels use the file with an "a" suffix.
        // For index 3 this is Map/phone_3.png or Map/phone_3a.png.
        if (GameData.Instance.isLevelComplete(m_loadIndex))
        {
            url= "Map/phone_" + m_loadIndex + ".png";
        }
        else
        {
            url = "Map/phone_" + m_loadIndex + "a.png";
        }

        // The parent's position is saved before loading and restored after the size change, so
        // growing the height does not shift the list.
        Vector2 pos = imageParent.localPosition;

        Transform imageTrans = Instantiate(imageProto);
        imageTrans.SetParent(imageParent, false);
        imageTrans.gameObject.SetActive(true);

        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, url, imageTrans.GetComponent<Image>(), () =>
        {

            imageTrans.GetComponent<Image>().SetNativeSize();
            float imageHeight = imageTrans.GetComponent<RectTransform>().sizeDelta.y;

            imageParent.sizeDelta += new Vector2(0, imageHeight);
            imageParent.localPosition = pos;

            m_loadIndex++;
            // The next load starts only from this callback, so a picture that never finishes
            // loading stops the chain there.
            loadImage();
        }));




    }

    


}
