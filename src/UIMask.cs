using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen image that blocks input only while masking is on.
/// </summary>
public class UIMask : MonoBehaviour {
    private const string EVENT_MASK_UI = "event_mask_ui";
    private Image image;

    public static void showUIMask(bool mask)
    {
        Messenger.DispatchEvent<bool>(EVENT_MASK_UI, mask);
    }

	void OnEnable()
    {
        Messenger.AddListener<bool>(EVENT_MASK_UI, onMask);   
    }

    void OnDisable()
    {
        Messenger.RemoveListener<bool>(EVENT_MASK_UI, onMask);
    }

	// Use this for initialization; Awake runs before OnEnable, so a request always finds the image.
	void Awake () {
        image = GetComponent<Image>();
        // Starts unmasked so touches pass through until showUIMask(true) is sent.
        onMask(false);
	}

    void onMask(bool mask)
    {
        image.raycastTarget = mask;
    }
}
