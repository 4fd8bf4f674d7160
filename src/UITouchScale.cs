/*
 * Grows the object to baseScale times (1 + scale), 10% by default, over during seconds on pointer
 * down. It returns to baseScale on pointer up, and only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UITouchScale : MonoBehaviour,IPointerDownHandler,IPointerUpHandler{
	public float scale = 0.1f;
	public float during = 0.15f;
	public Vector3 baseScale = Vector3.one;

	void Start () {
	
	}

	#region IPointerDownHandler implementation

	public void OnPointerDown (PointerEventData eventData)
	{
		if (enabled) {
			transform.DOScale (baseScale * (1 + scale), during);
		}
	}

	#endregion

	#region IPointerUpHandler implementation

	public void OnPointerUp (PointerEventData eventData)
	{
		if (enabled) {
			transform.DOScale (baseScale, during);
		}
	}

	#endregion
}
