/*
 * Controls the character shown on a seat transform, swapping the outfit prefab and moving the
 * character off screen and back. `wearCloth` creates the character, so it must run before
 * `hideCharacter` or `popCharacter` have anything to move. `hideCharacter` stores the resting
 * local position that `popCharacter` later tweens back to, and `OnPopCharacter` fires when that
 * return finishes. Only the sports-after outfit gets extra animation wiring.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Spine;
using Spine.Unity;

public class DressCharacter : MonoBehaviour
{
	public enum ClothsType
	{
		None,
		NomalCloth,
		SportSuit,
		SportSuitAfter,
	}

	public Transform characterSit;

	public Action OnPopCharacter;

	private Transform m_character;

	private Vector3 m_originalPos;

	private ClothsType m_clothsType;

	private bool m_showCharacter = true;

	public DressCharacter ()
	{
	}

	private void Start(){
		
	}

	/// <summary>
	/// The resting position is saved only while the character is visible. A second hide in a row
	/// therefore keeps the real resting spot instead of overwriting it with the off-screen one.
	/// </summary>
	public void hideCharacter(){
		if (m_character != null) {
			if (m_showCharacter) {
				m_originalPos = m_character.localPosition;
			}
			Vector2 middle = Native2dScreenUtil.GetScreenMiddleRight ();
			// The x position is two world units to the right of the screen's middle-right edge,
			// which places the character just out of view. Its y and z stay unchanged.
			Vector3 hidePos = new Vector3 (middle.x + 2, m_character.position.y, m_character.position.z);
			m_character.position = hidePos;
			m_showCharacter = false;
		}
	}

	/// <summary>
	/// Does nothing unless a hide came first. The flag is set before the tween starts, so a second
	/// call during the move does not start another one.
	/// </summary>
	public void popCharacter(){
		if (!m_showCharacter) {
			m_showCharacter = true;
			m_character.DOLocalMove (m_originalPos,0.5f).OnComplete (()=>{
				if(OnPopCharacter != null){
					OnPopCharacter.Invoke();		
				}		
			});		
		}	
	}

	/// <summary>
	/// Asking for the outfit already worn, or for `None`, returns early and keeps the current
	/// instance.
	/// </summary>
	public void wearCloth(ClothsType type){
		if (m_clothsType == type) {
			return;		
		}
		string path = string.Empty;
		switch (type) {
		case ClothsType.NomalCloth:
			path = "dressCharacter/NPCschool";
			break;
		case ClothsType.SportSuit:
			path = "dressCharacter/NPCsports";
			break;
		case ClothsType.SportSuitAfter:
			path = "dressCharacter/NPCsportsAfter";
			break;
		default:
			break;
		}

		if (path.Equals (string.Empty)) {
			return;		
		}

		if (m_character != null) {
			// The old character is destroyed immediately so that only one instance stays under
			// `characterSit`.
			UnityEngine.Object.DestroyImmediate (m_character.gameObject);		
		}
		GameObject character = UnityEngine.Object.Instantiate (Resources.Load (path) as GameObject);
		character.transform.SetParent (characterSit, false);
		m_character = character.transform;
		m_clothsType = type;

		if (type == ClothsType.SportSuitAfter) {
			SkeletonAnimation skeletonAnimation = m_character.GetComponent<SkeletonAnimation>();
			// When the first clip, named "1", finishes, the looping clip "2" replaces it on track
			// 0. Any other clip finishing is ignored.
			skeletonAnimation.state.Complete += delegate(TrackEntry trackEntry) {
				if (trackEntry.Animation.Name.Equals ("1")) {
					skeletonAnimation.state.SetAnimation (0, "2", true);
				}
			};
		}
	}
}
