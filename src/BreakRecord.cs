/*
 * Shows a best-height marker. setRecord places it at the old record looping its first animation,
 * and breakRecord switches to the disappear animation and reparents it. The Complete handler hides
 * it once that animation finishes, and IsBreakRecord lets callers trigger the break only once per
 * round.
 */
using UnityEngine;
using Spine;

public class BreakRecord : MonoBehaviour {
	private Spine.Unity.SkeletonAnimation m_skeletonAnimation;

	private bool m_IsBreakRecord = true;

	public bool IsBreakRecord {
		get { return m_IsBreakRecord; }
	}

	private void Start() {
		m_IsBreakRecord = false;
		m_skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
		m_skeletonAnimation.state.Complete += delegate (TrackEntry trackEntry) {
			if(trackEntry.Animation.name.Equals("2disappear")) {
				gameObject.SetActive(false);
			}
		};
		gameObject.SetActive(false);
	}

	public void setRecord(Vector3 recordPos) {
		gameObject.SetActive(true);

		m_IsBreakRecord = false;
		transform.position = recordPos;
		m_skeletonAnimation.state.SetAnimation(0, "1newhighscore", true);
		transform.SetParent(GameObject.Find("/GameLayer").transform, true);
	}

	public void breakRecord() {
		m_IsBreakRecord = true;
		m_skeletonAnimation.state.SetAnimation(0, "2disappear", true);
		// The marker is reparented to the object at /GameLayer/Floor/HighJumper with its world
		// position kept, so it moves with that object while it disappears.
		transform.SetParent(GameObject.Find("/GameLayer/Floor/HighJumper").transform, true);
	}
}
