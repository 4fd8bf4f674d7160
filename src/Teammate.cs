/*
 * Animates the teammate who throws and catches the jumper. throwJumper plays the throw, and only
 * when that animation completes does the jumper launch and the teammate switch to the catch pose.
 * catchJumper moves onto the landed jumper and ends its jump, while reset restores the start spot
 * and the idle animation.
 */
using UnityEngine;
using Spine;

public class Teammate : MonoBehaviour {
	/// <summary>
	/// 默认动作
	/// </summary>
	private const string Anim_StandBy = "1Standby";
	/// <summary>
	/// 上抛动作
	/// </summary>
	private const string Anim_ThrowJumper = "2upthrow";
	/// <summary>
	/// jumper需要被搂住
	/// </summary>
	private const string Anim_CatchJumper = "9schoolmate";

	/// <summary>
	/// 动画
	/// </summary>
	public Spine.Unity.SkeletonAnimation teammateAnimation;

	private HighJumper m_jumper;

	public HighJumper jumper {
		get { return m_jumper; }
		set { m_jumper = value; }
	}

	private Vector3 m_originalPos;

	private void Start() {
		SpineUtil.setAnimation(teammateAnimation, Anim_StandBy, true, false);

		teammateAnimation.state.Complete += delegate (TrackEntry trackEntry) {
			if(trackEntry.Animation.name.Equals(Anim_ThrowJumper)) {
				doThrowJumper();
				SpineUtil.setAnimation(teammateAnimation, Anim_CatchJumper, true, false);
			}
		};

		// Captured once so that reset can return here after catchJumper has moved the teammate.
		m_originalPos = transform.localPosition;
	}

	public void reset() {
		transform.localPosition = m_originalPos;

		SpineUtil.setAnimation(teammateAnimation, Anim_StandBy, true, true);
	}

	/// <summary>
	/// 抛出jumper
	/// </summary>
	public void throwJumper() {
		SpineUtil.setAnimation(teammateAnimation, Anim_ThrowJumper, false, false);
	}

	private void doThrowJumper() {
		// There is no launch without a jumper, or while the jumper is already in the air.
		if(m_jumper == null || m_jumper.IsJumping) {
			return;
		}

		Vector3 startPos = transform.position + new Vector3(0, 4.8f, 0);

		m_jumper.startJump(startPos);
	}

	public void catchJumper() {
		if(m_jumper == null) {
			return;
		}

		transform.position = m_jumper.transform.position + new Vector3(0, 0.3f, 0); //手中握住jumper
		m_jumper.endJump();
	}
}
