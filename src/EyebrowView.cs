/*
 * Pop view that shows one zoomed eyebrow whose hairs are colliders; an eye counts as done once no
 * enabled collider is left under it.
 */
using UnityEngine;
using DG.Tweening;

public class EyebrowView : PopView {
	public Transform leftEye;
	public Transform rightEye;
	public Transform eyebrowDown;
	private bool m_isLeft = true;

	public bool isLeft{
		get{
			return m_isLeft;
		}
	}

	protected override void Start () {
		base.Start ();
		OnShowEnd += ()=>{
		};
	}

	public void setEyeType(bool isLeft){
		m_isLeft = isLeft;
		if (m_isLeft) {
			leftEye.gameObject.SetActive(true);
			rightEye.gameObject.SetActive(false);
		} else {
			leftEye.gameObject.SetActive(false);
			rightEye.gameObject.SetActive(true);
		}
	}

	public bool isCurrentDone(){
		return checkDone (m_isLeft);
	}

	public bool isAllDone(){
		if (checkDone (true) && checkDone (false)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the default GetComponentsInChildren, which skips inactive objects, so the eye hidden by
	/// setEyeType, or an eye with no hairs, counts as done.
	/// </summary>
	bool checkDone(bool _isLeft){
		Collider2D[] cols;
		if (_isLeft) {
			cols = leftEye.GetComponentsInChildren<Collider2D>();
		} else {
			cols = rightEye.GetComponentsInChildren<Collider2D>();
		}

		int count = 0;
		foreach (Collider2D col in cols) {
			if(col.enabled){
				count++;
			}
		}
		return count > 0 ? false : true;
	}

	public void showEyebrowDown(Vector3 startPos){
		// Each hair clone starts 0.2 below the rubbed point with a random whole-degree tilt, falls
		// 2 units in 0.5 seconds and is then destroyed.
		Vector3 endPos = startPos + new Vector3(0,-0.2f,0);
		GameObject clone = Instantiate (eyebrowDown.gameObject,endPos,eyebrowDown.gameObject.transform.rotation);
		clone.gameObject.SetActive (true);
		clone.transform.eulerAngles = new Vector3 (0, 0, Random.Range (0, 360));
		clone.transform.DOMoveY (endPos.y - 2f,0.5f).OnComplete (()=>{
			Destroy(clone);
		});
	}
}
