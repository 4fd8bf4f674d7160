/*
 * Drives the spa girl's Spine skeleton: it shows or hides the girl_socket slot and plays a pain
 * reaction.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Spine.Unity;

public class SpaNpc : MonoBehaviour {
	private SkeletonAnimation m_skeletonAnimation;

	// Use this for initialization
	void Start () {
		m_skeletonAnimation = GetComponent<SkeletonAnimation> ();
	}

	public void reset(){
		m_skeletonAnimation.skeleton.FindSlot ("girl_socket").Visible = true;
	}

	public void removeTeeth(){
		m_skeletonAnimation.skeleton.FindSlot ("girl_socket").Visible = false;
	}

	/// <summary>
	/// Must run as a coroutine, as SpaUI does: it plays spa_pain once on track 0, then after one
	/// second replaces it with the looping spa animation.
	/// </summary>
	public IEnumerator OnBrokenPustule(){
		m_skeletonAnimation.state.SetAnimation (0, "spa_pain", false);
		yield return new WaitForSeconds(1f);
		m_skeletonAnimation.state.SetAnimation (0, "spa", true);
	}
}
