/*
 * Shows a pulsing tap prompt. On click it raises OnTapBegin, plays a click sound and hides itself.
 */
using UnityEngine;
using DG.Tweening;
using System;
public class TapBegin : MonoBehaviour {

    public Transform content;

    public event Action OnTapBegin;

	// Use this for initialization
	void Start () {
	}

    public void showTap() {
        gameObject.SetActive(true);
		// Killing any earlier pulse and resetting the scale stops a repeat showTap from stacking
		// tweens or starting from a shrunken size.
		content.DOKill();
		content.localScale = Vector3.one;
        // A loop count of -1 means the yoyo between scale 1 and 0.8 repeats with no end.
        content.DOScale(Vector3.one * 0.8f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void OnClick() {
        if (OnTapBegin != null) {
            OnTapBegin();
        }
        AudioManager.Instance.PlaySoundEffect("UI/button36");
        gameObject.SetActive(false);
    }

}
