/*
 * Plucks eyebrows with a rub tool. Hovering an enabled face eyebrow opens a zoomed eyebrow view
 * and points the rub colliders at that view. Rubbing its hairs spawns falling hairs and destroys
 * each hair once it is done. When the open eye has no hairs left, the face eyebrow is switched
 * off, the view closes and the colliders return to the face; once no face eyebrow is still active,
 * the tool finishes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EyebrowTool : RubTool {
	private Transform originalColliders;
	private Collider2D m_currentEyeBrowCol;
	private EyebrowView eyebrowView;

	protected override void Start ()
	{
		base.Start ();
		// Kept so the face colliders can be restored after the view takes over collidersContainer.
		originalColliders = collidersContainer;
		rubSoundpath = "Spa/eyebrow_use";
	}

	protected override void OnToolHover (Collider2D[] hoverObjs)
	{
		if (eyebrowView != null && eyebrowView.isShow) {
			base.OnToolHover (hoverObjs);
		} else {
			foreach(Collider2D col in hoverObjs){
				if(col.enabled){
					removeIndicators();
					showScissorsView(col);
					m_currentEyeBrowCol = col;
					break;
				}
			}
		}
	}

	protected override void OnRub (Collider2D col)
	{
		base.OnRub (col);
		int count = getCount (col.name);
		if (count % 5 == 0) {
			eyebrowView.showEyebrowDown(col.transform.position);
		}
	}

	protected override void OnRubEnd (Collider2D col)
	{
		base.OnRubEnd (col);
		removeIndicator (col.gameObject.name);
		// DestroyImmediate removes the hair at once, so updateContainer and isCurrentDone no
		// longer count it during this same call.
		DestroyImmediate (col.gameObject);
		updateContainer ();
		if (eyebrowView != null && eyebrowView.isCurrentDone () && m_currentEyeBrowCol != null) {
			m_currentEyeBrowCol.gameObject.SetActive(false);
			m_currentEyeBrowCol = null;
			// GetComponentsInChildren skips inactive objects, so eyebrows switched off above no
			// longer count.
			if(originalColliders.GetComponentsInChildren<Collider2D>().Length == 0){
				finishTool();
				SetDragEnable(false);
				SetTouchEnable(false);
			}
			m_drag.BackPosition();
			hideScissorsView();
		}
	}

	protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData){
		base.OnDragToolEnd (drag, eventData);
		hideScissorsView ();
	}

	void showScissorsView(Collider2D col){
		if (eyebrowView == null) {
			GameObject obj = Instantiate (Resources.Load<GameObject> ("popView/eyebrowView"));
			obj.transform.SetParent (GameObject.Find ("/GameLayer").transform, false);
			eyebrowView = obj.transform.GetComponent<EyebrowView> ();
			eyebrowView.openSoundPath = "Tools/hd_fx_sys_popup";
			eyebrowView.OnShowEnd += ()=>{
				showIndicators();
			};
		}
		// Any name other than girl_eyebrow_left is treated as the right eyebrow.
		bool isLeft = col.gameObject.name.Equals ("girl_eyebrow_left") ? true : false;
		eyebrowView.setEyeType (isLeft);
		eyebrowView.show (col.transform.position);
		collidersContainer = eyebrowView.transform;
		updateContainer ();
	}

	void hideScissorsView(){
		if (eyebrowView == null) {
			return;
		}
		eyebrowView.hide ();
		collidersContainer = originalColliders;
		updateContainer ();
	}

	public override void ResetStatus ()
	{
		base.ResetStatus ();
		for (int i = 0; i < originalColliders.childCount; i++) {
			originalColliders.GetChild (i).gameObject.SetActive (true);		
		}
		updateContainer ();
		// Destroying the view makes the next hover build a fresh one with all its hairs back.
		if (eyebrowView != null) {
			Destroy(eyebrowView.gameObject);
			eyebrowView = null;
		}
	}
}
