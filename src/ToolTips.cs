/*
 * Places an arrow indicator at a point and bobs it back and forth. The first showIndicator picks a
 * direction from the point's side of the screen centre and pushes the point 0.1 away from the
 * centre. It then calls the second overload, which names the object, sets its rotation and starts
 * a looping tween.
 */
using UnityEngine;
using DG.Tweening;

public class ToolTips : MonoBehaviour
{
		public enum Direction {
				FACE_DEFAULT,
				FACE_TOP,
				FACE_BOTTOM,
				FACE_LEFT,
				FACE_RIGHT,
				FACE_TOP_RIGHT,
				FACE_BOTTOM_RIGHT,
				FACE_BOTTOM_LEFT,
				FACE_TOP_LEFT,
				DOWN
		}

		/// <summary>
		/// Handle to the looping tween that is currently moving this transform.
		/// </summary>
		private Sequence m_moveSequence;

		void Start ()
		{

		}

		public void showIndicator (Vector3 pos, string name)
		{
				Vector3 screenCenter = Native2dScreenUtil.GetScreenCenter ();
				Direction dire = Direction.FACE_DEFAULT;
				Vector3 rPos = pos;
				float delta = 0.1f;
				// Left of centre gives a right-facing arrow and anything else a left-facing one; y
				// within 0.01 of centre counts as level, and above gives a bottom-facing diagonal.
				// E.g. centre (0,0) and pos (-2,1) give FACE_BOTTOM_RIGHT and (-2.1,1.1).
				if (pos.x < screenCenter.x) {
						if (pos.y > screenCenter.y - 0.01f && pos.y < screenCenter.y + 0.01f) {
								dire = Direction.FACE_RIGHT;
								rPos.x = rPos.x - delta;
						} else if (pos.y > screenCenter.y) {
								dire = Direction.FACE_BOTTOM_RIGHT;
								rPos.x = rPos.x - delta;
								rPos.y = rPos.y + delta;
						} else {
								dire = Direction.FACE_TOP_RIGHT;
								rPos.x = rPos.x - delta;
								rPos.y = rPos.y - delta;
						} 
				} else {
						if (pos.y > screenCenter.y - 0.01f && pos.y < screenCenter.y + 0.01f) {
								dire = Direction.FACE_LEFT;
								rPos.x = rPos.x + delta;
						} else if (pos.y > screenCenter.y) {
								dire = Direction.FACE_BOTTOM_LEFT;
								rPos.x = rPos.x + delta;
								rPos.y = rPos.y + delta;
						} else {
								dire = Direction.FACE_TOP_LEFT;
								rPos.x = rPos.x + delta;
								rPos.y = rPos.y - delta;
						} 
				}
				// Depth comes from the arrow itself, not from pos.
				rPos.z = this.transform.position.z;
				showIndicator (rPos, dire, name);
		}

		public void showIndicator (Vector3 pos, Direction dire, string name)
		{
				gameObject.name = name;
				transform.position = pos;

				Vector3 rPos = pos;
				Vector3 angle = transform.rotation.eulerAngles;
				float delta = 0.1f;
		
				float moveTime = 0.25f;
		
				// Angles step by 45 degrees from FACE_BOTTOM at 0, and rPos lies 0.1 behind the
				// arrow's facing. FACE_DEFAULT and DOWN match no branch, so the rotation is kept
				// and rPos equals pos, which leaves the arrow still.
				if (dire == Direction.FACE_BOTTOM) {
			
						angle = new Vector3 (0, 0, 0);
						rPos = new Vector3 (pos.x, pos.y + delta, pos.z);
			
				} else if (dire == Direction.FACE_BOTTOM_RIGHT) {
			
						angle = new Vector3 (0, 0, 45);
						rPos = new Vector3 (pos.x - delta, pos.y + delta, pos.z);
			
				} else if (dire == Direction.FACE_RIGHT) {
			
						angle = new Vector3 (0, 0, 90);
						rPos = new Vector3 (pos.x - delta, pos.y, pos.z);
			
				} else if (dire == Direction.FACE_TOP_RIGHT) {
			
						angle = new Vector3 (0, 0, 135);
						rPos = new Vector3 (pos.x - delta, pos.y - delta, pos.z);
			
				} else if (dire == Direction.FACE_TOP) {
			
						angle = new Vector3 (0, 0, 180);
						rPos = new Vector3 (pos.x, pos.y - delta, pos.z);
			
				} else if (dire == Direction.FACE_TOP_LEFT) {
			
						angle = new Vector3 (0, 0, 225);
						rPos = new Vector3 (pos.x + delta, pos.y - delta, pos.z);
			
				} else if (dire == Direction.FACE_LEFT) {
			
						angle = new Vector3 (0, 0, 270);
						rPos = new Vector3 (pos.x + delta, pos.y, pos.z);
			
				} else if (dire == Direction.FACE_BOTTOM_LEFT) {
			
						angle = new Vector3 (0, 0, 315);
						rPos = new Vector3 (pos.x + delta, pos.y + delta, pos.z);
			
				}

				// Sets the rotation, so calling this again on the same arrow does not stack the angles.
				transform.eulerAngles = angle;

				// A new target's move replaces the last one on this arrow.
				if (m_moveSequence != null) {
						// Stops the previous loop so two tweens never fight over the position.
						m_moveSequence.Kill ();
				}
				Sequence mySequence = m_moveSequence = DOTween.Sequence ();					  
				mySequence.Append (transform.DOMove (rPos, moveTime));
				mySequence.Append (transform.DOMove (pos, moveTime));
		
				// One loop takes 2 × 0.25 s, so 10000 loops run for about 5000 s unless killed.
				mySequence.Play ().SetLoops (10000);
		}
}
