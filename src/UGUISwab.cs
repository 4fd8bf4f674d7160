/*
 * Passes uGUI drag callbacks on to three events, with itself as the sender. While a drag lasts,
 * its Graphic stops being a raycast target, so pointer hits reach whatever lies beneath the
 * dragged object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class UGUISwab : MonoBehaviour,IBeginDragHandler, IDragHandler,IEndDragHandler {
	
	public event Action<UGUISwab,PointerEventData> OnBeginDragAction;
	public event Action<UGUISwab,PointerEventData> OnDragAction;
	public event Action<UGUISwab,PointerEventData> OnEndDragAction;

	void Start () {
	
	}

	#region IBeginDragHandler implementation

	public void OnBeginDrag (PointerEventData eventData)
    {

        if (OnBeginDragAction != null) {
				OnBeginDragAction (this, eventData);
		}
		// This needs a Graphic on the same object; OnEndDrag turns the raycast target back on.
		GetComponent<Graphic> ().raycastTarget = false;
	}

	#endregion

	#region IDragHandler implementation

	public void OnDrag (PointerEventData eventData)
    {
        if (OnDragAction != null) {
			OnDragAction (this, eventData); 
		}
	}

	#endregion

	#region IEndDragHandler implementation

	public void OnEndDrag (PointerEventData eventData)
    {
        if (OnEndDragAction != null) {
			OnEndDragAction (this, eventData);
		}
		GetComponent<Graphic> ().raycastTarget = true;
	}

	#endregion
}
