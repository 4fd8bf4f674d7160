/*
 * Opens the body cream pop view when the tool is clicked or dragged, and finishes the tool only
 * when that view raises OnClose with its success flag set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BodyCreamTool : BaseTool
{

	public BodyCreamView bodyCreamView;

	protected override void Start ()
	{
		base.Start ();
		bodyCreamView.OnClose+=(()=>{
			if(bodyCreamView.success){
				finishTool();
			}
		});
	}

	protected override void OnClickTool(){
		base.OnClickTool ();
		showPopView ();
		AudioManager.Instance.PlaySoundEffect ("Spa/hannah24");
	}

	protected override void OnDragToolBegin (UGUIDrag drag, PointerEventData eventData)
	{
		base.OnDragToolBegin (drag, eventData);
		showPopView ();
		// Dragging only opens the view: dragging is switched off and the tool snaps straight back.
		SetDragEnable (false);
		m_drag.BackImmediate ();
	}

	void showPopView(){
		if(!bodyCreamView.isShow){
			bodyCreamView.show(transform.position);
		}
	}
}
