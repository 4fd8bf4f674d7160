/*
 * Shows a cream bottle that the player taps once to squeeze cream out through BodyCreamView.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CreamBottle : MonoBehaviour {

	public BodyCreamView bodyCreamView;
	public Image bottleImage;
	public Sprite bottleSprite1;
	public Sprite bottleSprite2;
	private bool m_clickEnable = true;

	void Start () {
	}

	public void showBottle(){
		m_clickEnable = true;
		gameObject.SetActive (true);
		Indicators.Instance.showIndicator (transform.position, gameObject.name, ToolTips.Direction.FACE_DEFAULT);
	}

	/// <summary>
	/// Unity calls this on a press over the object's collider; the flag limits it to one squeeze
	/// per showBottle.
	/// </summary>
	void OnMouseDown(){
		if (!m_clickEnable) {
			return;
		}
		m_clickEnable = false;
		Indicators.Instance.removeIndicator (gameObject.name);
		AudioManager.Instance.PlaySoundEffect ("Spa/squeeze");
		StartCoroutine (popCream ());
	}

	IEnumerator popCream(){
		bodyCreamView.popCream ();
		// Four squeeze flashes of 0.6 seconds each, plus a 0.5 second pause, hide the bottle 2.9
		// seconds after the tap.
		for (int i = 0; i < 4; i++) {
			bottleImage.sprite = bottleSprite2;
			yield return new WaitForSeconds (0.3f);
			bottleImage.sprite = bottleSprite1;
			yield return new WaitForSeconds (0.3f);
		}
		yield return new WaitForSeconds (0.5f);
		gameObject.SetActive (false);
	}
}
