/*
 * Lets a dragged tool play a Spine animation at the collider it is dropped on. When StayTool
 * reports the tool in place, toolInPlace starts the animation, moves the tool so its trigger point
 * sits on the collider, and stores the stay position that OnDragTool snaps back to. Leaving the
 * place hides the animation. toolDone turns drag and touch off and sends the drag back, and
 * OnDragToolTweenOver turns both on again.
 */
using UnityEngine;

public class AnimationTool : StayTool {

	public Transform animationTrans;
	public Transform animFixPosition;
	public string animationName;
	public bool loop;

	public float stayOffset = 0.3f;

	private Vector3 toolStayPos;

	protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {
		base.OnDragTool (drag, eventData);

		if(isToolInPlace) {
			// Only x and y are compared, so within stayOffset (0.3 by default) the target is held
			// at toolStayPos.
			if(Vector2.Distance(m_drag.dragTarget.position, m_drag.dragTargetWorldPos) < stayOffset) {
				m_drag.dragTargetWorldPos = toolStayPos;
			}
		}
	}

	protected override void toolInPlace (Vector3 colliderPos) {
		base.toolInPlace (colliderPos);

		showAnimation (colliderPos);

		// Offset from the trigger point, or from the drag target when triggerPos is unset, to the
		// collider; e.g. collider (2,1) and trigger (1.5,0.8) shift the tool by (0.5,0.2), keeping
		// z.
		Vector3 mov = colliderPos - (m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget).position;
		transform.position = new Vector3 (transform.position.x + mov.x, transform.position.y + mov.y, transform.position.z);

		// Read after the shift, so the stored stay position is the snapped one.
		toolStayPos = m_drag.dragTarget.position;
	}

	protected override void toolLeavePlace () {
		base.toolLeavePlace ();

		hideAnimation ();
	}

	void showAnimation (Vector3 colliderPos) {
		animationTrans.gameObject.SetActive (true);
		Spine.Unity.SkeletonAnimation skel = animationTrans.GetComponent<Spine.Unity.SkeletonAnimation>();
		// Pose and tracks are reset so each drop starts the animation from its start.
		skel.skeleton.SetToSetupPose ();
		skel.state.ClearTracks ();
		skel.state.SetAnimation (0, animationName, loop);

		// Moves animationTrans in x and y so animFixPosition lands on the collider.
		Vector3 mov = colliderPos - animFixPosition.transform.position;
		animationTrans.position = new Vector3 (animationTrans.position.x + mov.x, animationTrans.position.y + mov.y, animationTrans.position.z);
	}

	void hideAnimation() {
		animationTrans.gameObject.SetActive (false);
	}

	protected override void toolDone () {
		base.toolDone ();

		removeIndicators ();
		this.toolLeavePlace ();

		SetDragEnable (false);
		SetTouchEnable (false);

		m_drag.BackPosition ();

		this.finishTool ();
	}

	protected override void OnDragToolTweenOver (UGUIDrag drag) {
		base.OnDragToolTweenOver (drag);

		SetDragEnable (true);
		SetTouchEnable (true);
	}
}
