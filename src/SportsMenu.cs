/*
 * Controls the sport choice menu. It slides in from the left and back, marks finished sports, and
 * reports a chosen sport through `OnChooseSport` unless that sport is locked. `Start` places the
 * menu 200 units left of where it was set in the scene, and `popMenu` and `hideMenu` move it
 * between those two x positions. The lock state is kept in `m_lockSportsDic`: `lockSport` sets an
 * entry to true when the unlock manager reports a lock, and the `LockIcon` unlock callback sets it
 * back to false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Native2DPlugin;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SportsMenu : MonoBehaviour
{

	public Transform runImage;

	public Transform jumpImage;

	public Transform bicycleImage;

	public Action<TrainingDressUI.SportType> OnChooseSport;

	private Vector3 m_originalPos;

	private bool m_clickEnable = true;

	private Dictionary<int,bool> m_lockSportsDic;

	public SportsMenu ()
	{
	}

	private void Start(){
		// The position from the scene is the shown position. The menu starts hidden 200 units to
		// its left.
		m_originalPos = transform.localPosition;
		transform.localPosition = m_originalPos + new Vector3 ( - 200,0,0);
		EventTriggerListener.Get (runImage.gameObject).OnDown += OnClickButton;
		EventTriggerListener.Get (jumpImage.gameObject).OnDown += OnClickButton;
		EventTriggerListener.Get (bicycleImage.gameObject).OnDown += OnClickButton;

		m_lockSportsDic = new Dictionary<int, bool> ();
		// Only the bicycle is checked for a lock here. It uses the daily unlock rule with the
		// "level1_bicycle" id.
		lockSport (bicycleImage, TrainingDressUI.SportType.Bicycle, "level1_bicycle");
	}

	public void reset(){
	}

	/// <summary>
	/// Entries are keyed by the sport enum cast to int. A sport with no entry counts as unlocked.
	/// </summary>
	private bool isSportLocked(TrainingDressUI.SportType sportType){
		if (m_lockSportsDic.ContainsKey ((int)sportType)) {
			return m_lockSportsDic [(int)sportType];		
		}
		return false;
	}

	/// <summary>
	/// Nothing is added when the sport is unlocked, so no dictionary entry and no lock icon exist
	/// for it.
	/// </summary>
	private void lockSport(Transform lockParent,TrainingDressUI.SportType sportType,string toolLockId){
		UnlockManager.UnLockTime lockTime = UnlockManager.UnLockTime.UnLockInTime;
		MiniShopController.ShopType lockShopType = MiniShopController.ShopType.Levels;
		if (UnlockManager.instance.Islocked(lockTime, toolLockId, lockShopType)) {
			m_lockSportsDic [(int)sportType] = true;
			LockIcon lockIcon = lockParent.gameObject.AddComponent<LockIcon> ();
			lockIcon.unlockTime = lockTime;
			lockIcon.lockSprite = Resources.Load<Sprite> ("choose_lock");
			lockIcon.id = toolLockId;
			lockIcon.isLocked = true;
			lockIcon.lockImgPos = new Vector3 (40,- 30,0);
			lockIcon.shopType = lockShopType;
			// On unlock, a particle effect plays at the icon, and the dictionary entry is cleared
			// so the next tap goes through to `OnChooseSport`.
			lockIcon.UnlockedAction += (LockIcon icon) => {
				Unlocked(icon);
				m_lockSportsDic[(int)sportType] = false;
			};
		}
	}

	private void Unlocked(LockIcon lockIcon){
		GameObject particle = UnityEngine.Object.Instantiate (Resources.Load <GameObject>("particles_dress1"));
		particle.transform.SetParent (GameObject.Find ("/GameLayer").transform, false);
		particle.transform.position = lockIcon.transform.position;
	}

	public void setFinishIcons(bool runDone,bool jumpDone,bool bicycleDone){
		setDone (runImage,runDone);
		setDone (jumpImage,jumpDone);
		setDone (bicycleImage,bicycleDone);
	}

	/// <summary>
	/// The icon's first child is used as its done marker and is shown or hidden.
	/// </summary>
	private void setDone(Transform sportIcon, bool done){
		sportIcon.GetChild (0).gameObject.SetActive (done);
	}

	private void OnClickButton(GameObject go, PointerEventData eventData){
		if (!m_clickEnable || !enabled) {
			return;
		}

		// If the pressed object's name matches none of the three icons, the choice stays Bicycle.
		TrainingDressUI.SportType st = TrainingDressUI.SportType.Bicycle;
		if (go.name.Equals (runImage.name)) {
			st = TrainingDressUI.SportType.Run;
		} else if (go.name.Equals (jumpImage.name)) {
			st = TrainingDressUI.SportType.Jump;
		} else if (go.name.Equals (bicycleImage.name)) {
			st = TrainingDressUI.SportType.Bicycle;
		}

		if (isSportLocked (st)) {
			return;		
		}

		if (OnChooseSport != null) {
			OnChooseSport.Invoke(st);		
		}
	}

	public void popMenu(){
		// Clicks stay off until the slide ends. `DOKill` stops any running slide first, so a pop
		// and a hide do not tween the menu at the same time.
		m_clickEnable = false;
		transform.DOKill ();
		// The menu slides in after a one-second delay, with an ease that overshoots and settles.
		transform.DOLocalMoveX (m_originalPos.x, 1.5f).SetEase (Ease.OutBack).SetDelay(1).OnComplete (()=>{
			m_clickEnable = true;
		});
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1, 0.5f);
	}

	public void hideMenu(float delay = 0){
		m_clickEnable = false;
		transform.DOKill ();
		// The menu slides back to the hidden spot 200 units left, after `delay` seconds.
		transform.DOLocalMoveX (m_originalPos.x - 200, 1.5f).SetDelay(delay).OnComplete (()=>{
			m_clickEnable = true;
		});
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1, delay);
	}
}
