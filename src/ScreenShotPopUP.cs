/*
 * Captures the screen into a texture and PNG bytes, shows it in a fitted preview after a white
 * flash, then requests permission and saves the PNG to the photo album. Start runs as a coroutine:
 * it hides the popup, signals the capture, reads the frame and then reveals the picture. Save and
 * share results from PluginManager are subscribed only while the popup is enabled and are shown as
 * alert dialogs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ScreenShotPopUP : MonoBehaviour {

	public RawImage pic;
	public Image mask;
    /// <summary>
    /// Static, so it is shared by every instance. Capture writes it and SaveToAlbum's permission
    /// callback reads it.
    /// </summary>
    private static byte[] m_bytes;

	private void OnEnable() {
		PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
		PluginManager.Instance.OnShareDidFailed += OnShareDidFailed;
		PluginManager.Instance.OnShareDidSuccessed += OnShareDidSuccessed;
		PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
	}

	private void OnDisable() {
		PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
		PluginManager.Instance.OnShareDidFailed -= OnShareDidFailed;
		PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
		PluginManager.Instance.OnShareDidSuccessed -= OnShareDidSuccessed;
	}

	private void OnShareDidSuccessed() {
		PluginManager.Instance.internalSDk.popAlertDialog("Successefully shared.");
	}

	private void OnShareDidFailed() {
		PluginManager.Instance.internalSDk.popAlertDialog("Fail to share. Please check your setting.");
	}

	private void OnImageSaveFailed() {
		PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
	}

	private void OnImageSaveSuccessed() {
		PluginManager.Instance.internalSDk.popAlertDialog("Photo saved in album.");
	}
	
	// Use this for initialization
	IEnumerator Start () {
		EventTriggerListener.Get(transform.FindChild("Content/Button").gameObject).OnDown += (GameObject go,UnityEngine.EventSystems.PointerEventData eventData)=>{
			OnClickClose();
		};
		// Scaled to zero so the popup itself is not drawn into the captured frame.
		transform.localScale = Vector3.zero;
		ScreenShotUI.SendScreenShotBeforeEvent();
		// ReadPixels needs the frame fully rendered, which is why it waits for the end of the
		// frame.
		yield return new WaitForEndOfFrame();
		Texture2D texture = Capture();

		yield return new WaitForEndOfFrame();
		ScreenShotUI.SendScreenShotAfterEvent();
		ShowMask(0.1f, 0f);
		yield return new WaitForSeconds(0.5f);

		transform.localScale = Vector3.one;
		pic.texture = texture;
		// Grows one side to match the capture's aspect. A 1920x1080 capture gives 1.78; in a
		// 400x400 rect (ratio 1) the width becomes 711, and in an 800x300 rect (ratio 2.67) the
		// height becomes 450.
		float textureSc = (float)texture.width / (float)texture.height;
		float currSc = pic.rectTransform.sizeDelta.x / pic.rectTransform.sizeDelta.y;
		if( currSc > textureSc ){
			Vector2 size = pic.rectTransform.sizeDelta;
			size.y = size.x / textureSc;
			pic.rectTransform.sizeDelta = size;
		}else{
			Vector2 size = pic.rectTransform.sizeDelta;
			size.x = size.y * textureSc;
			pic.rectTransform.sizeDelta = size;
		}
		yield return new WaitForSeconds(0.1f);
		SaveToAlbum ();
	}


	#region 资源图片截屏
	/// <summary>
	/// The PNG bytes are encoded before Compress, so the saved file holds the raw RGB24 pixels.
	/// Apply then uploads the compressed texture for display.
	/// </summary>
	private Texture2D Capture()
	{
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
		m_bytes = tex.EncodeToPNG();
		tex.Compress(false);
		tex.Apply();
		return tex;
	}
	#endregion
 
    #region 闪动效果
	/// <summary>
	/// Fades the white mask in over during, waits delay, fades it out and deactivates it. Start
	/// passes 0.1 and 0, which gives a 0.2 second flash.
	/// </summary>
	private void ShowMask(float during = 0.5f,float delay = 0.4f)
	{
	    mask.gameObject.SetActive(true);
		
		mask.transform.SetAsLastSibling ();
		mask.color = new Color(1, 1, 1, 0);
		mask.DOFade(1,during).OnComplete(()=>{
			mask.DOFade(0,during).SetDelay(delay).OnComplete(()=>{
				mask.gameObject.SetActive(false);
			});
		});
    }
    #endregion
	/// <summary>
	/// The permission callback is set before RequestPermission so that the answer can trigger the
	/// save. A denial is reported only on Android.
	/// </summary>
	private void SaveToAlbum()
    {
        if (enabled && pic.texture != null)
        {
            PluginManager.Instance.OnPermissionAction = delegate (bool value)
            {
                if (value)
                {
                    PluginManager.Instance.sharePlugin.SaveImage("petdoctor", m_bytes, m_bytes.Length);
                }
                else
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        OnImageSaveFailed();
                    }
                }
            };

            PluginManager.Instance.RequestPermission();
            
        }
    }

	public void OnClickClose()
	{
		Destroy (gameObject);
	}

	/// <summary>
	/// Textures created at runtime are not freed with the GameObject, so the capture is destroyed
	/// here.
	/// </summary>
	private void OnDestroy()
	{
		Destroy(pic.texture);
	}
}
