/*
 * Shows the darkened body by fading its image from clear to opaque over one second; reset makes it
 * clear again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CreamBody : MonoBehaviour {
	public Image blackBody;

	void Start () {
	}

	public void showBlackBody(){
		blackBody.gameObject.SetActive (true);
		blackBody.color = new Color (1f, 1f, 1f, 0f);
		blackBody.DOFade (1f, 1f);
	}

	public void reset(){
		blackBody.color = new Color (1f, 1f, 1f, 0f);
	}
}
