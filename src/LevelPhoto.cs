/*
 * Full-size photo popup. ShowLevelPhoto creates it under a parent, the caller sets photoUrl, and
 * Start wires the close and download buttons and loads the image from streaming assets. Once the
 * image has loaded, the view appears through its ViewEffect with an open sound. Closing raises
 * OnCloseView and plays the disappear effect, and the download button saves the picture on Android
 * before closing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

/// <summary>
/// 大图预览
/// </summary>
public class LevelPhoto : SoundView {
    private ViewEffect m_viewEffect;
    private bool m_clickEnable = true;
    private string m_photoUrl = string.Empty;

    public Image photoImage;

    public string photoUrl
    {
        set
        {
            m_photoUrl = value;
        }
    }

    /// <summary>
    /// The prefab is loaded from Resources by name and parented without keeping its world position.
    /// </summary>
    public static LevelPhoto ShowLevelPhoto(Transform parent)
    {
        GameObject popView = Instantiate(Resources.Load<GameObject>("LevelPhoto"));
        popView.transform.SetParent(parent, false);
        return popView.transform.GetComponent<LevelPhoto>();
    }

	// Use this for initialization
	void Start () {
        GameObject closeObj = transform.FindChild("content/closeBtn").gameObject;
        EventTriggerListener.Get(closeObj).OnDown += delegate(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
        {
            OnClickClose();
        };

        GameObject downLoadBtnObj = transform.FindChild("content/downLoadBtn").gameObject;
        EventTriggerListener.Get(downLoadBtnObj).OnDown += delegate(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
        {
            OnClickDownLoad();
        };

        m_viewEffect = GetComponent<ViewEffect>();
        // photoUrl must be set before Start runs, because the URL is read only here.
        StartCoroutine(LoadTexture(m_photoUrl, photoImage, delegate()
            {
                m_viewEffect.delayShow(0.1f);
                this.playOpenSound();
            }));

        // Level 5 shows this popup at 90% scale.
        if (GameData.Instance.CurrentLevelId == 5)
        {
            this.transform.localScale = Vector3.one * 0.9f;
        }
	}

    IEnumerator LoadTexture(string url, Image image,Action callBack = null)
    {
        // The image is kept at alpha 0 while loading, so no old or empty picture flashes.
        Color color = image.color;
        color.a = 0;
        image.color = color;

        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            // The previous sprite and its texture are destroyed before they are replaced, so
            // repeated loads do not pile up textures.
            if (image.sprite && image.sprite.texture)
            {
                DestroyImmediate(image.sprite.texture, false);
                DestroyImmediate(image.sprite, false);
            }
            Texture2D tex = www.texture;
            // The sprite covers the whole texture, with its pivot at the center.
            image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
        }

        color.a = 1;
        image.color = color;

        if (callBack != null)
        {
            callBack();
        }

        www.Dispose();
    }

    /// <summary>
    /// 点击关闭
    /// </summary>
    private void OnClickClose(){
        // Makes sure a close runs only once, even after repeated taps or a download followed by a
        // close.
        if (!m_clickEnable)
        {
            return;
        }

        m_clickEnable = false;
        
        if (OnCloseView != null)
        {
            OnCloseView();
        }

        playCloseSound();
        m_viewEffect.disAppear();
    }
    
    private void OnClickDownLoad()
    {
        saveToAlbum();
        OnClickClose();
    }

    private void saveToAlbum()
    {
        var bytes = photoImage.sprite.texture.EncodeToPNG();
        // Saving is done only on Android; on other platforms the PNG is encoded and then dropped.
        if (bytes != null && bytes.Length > 0 && Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("plugins.ScreenShot"))
            {
                jc.CallStatic("saveImage", bytes, bytes.Length);
            }
        }
    }

    /// <summary>
    /// 显示关闭界面事件
    /// </summary>
    public event System.Action OnCloseView;
}
