/*
 * Pins the bar to the top-left of the screen. It fills the bar by sliding a mask from lowPos
 * toward highPos in proportion to a fraction.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HeartBar : MonoBehaviour {

	public Transform heartSprite;
	public Transform mask;
	public Transform lowPos;
	public Transform highPos;

	private float m_spriteHeight;

	// Use this for initialization
	void Start () {
		Vector3 pos = Native2dScreenUtil.GetScreenTopLeft() +  new Vector2(1f,-1f);
		pos.z = transform.position.z;
		transform.position = pos;
		mask.localPosition = lowPos.localPosition;
		// The height is measured once here, so a setPercent call made before Start would move the
		// mask by zero.
		m_spriteHeight = highPos.localPosition.y - lowPos.localPosition.y;
	}

	public void setPercent(float percent){
		// For example, with lowPos at y 0 and highPos at y 200, a percent of 0.5 puts the mask at
		// y 100. No clamping is applied.
		mask.localPosition = lowPos.localPosition + new Vector3(0f,percent * m_spriteHeight,0f);
	}
}
