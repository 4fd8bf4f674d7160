/*
 * Hides the linked pop view when a mouse press is released over this object.
 */
using UnityEngine;

public class HidePopView : MonoBehaviour
{
	public PopView popView;

    public void OnMouseUp() 
    {
        popView.hide();
    }
}
