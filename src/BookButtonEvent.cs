/*
 * Tracks whether the pointer is dragging over this object so a tap can be told apart from a drag.
 * Every drag step raises the flag and the end of the drag lowers it.
 */
using UnityEngine;
using NativeLib;
using UnityEngine.EventSystems;

public class BookButtonEvent : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerClickHandler, IEndDragHandler
{
    private bool _draged = false;

    // Use this for initialization
    void Start () {
	}
    
    #region IPointerDownHandler 成员

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    #endregion

    #region IDragHandler 成员

    public void OnDrag(PointerEventData eventData)
    {
        _draged = true;
    }

    #endregion

    #region IEndDragHandler 成员

    public void OnEndDrag(PointerEventData eventData)
    {
        _draged = false;
    }

    #endregion

    #region IPointerClickHandler 成员

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click that arrives while a drag is still in progress is ignored.
        if (_draged)
        {
            return;
        }
    }

    #endregion
}
