/*
 * Drives a Spine skeleton's animation and shows or hides clothing, hat and decoration slots on it.
 * Awake hooks the animation state's Complete event, which reports the finished name and can chain
 * a queued follow-up through changeAnimation. Worn ids are kept per wear type in fields and,
 * unless told otherwise, written to GameData. updateWearShow either rebuilds slot visibility from
 * GameData or hides a fixed set of wear slots.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

public class Character : MonoBehaviour {
	[Header("dress up")]
	public DressLayer dressLayer;
	
	SkeletonAnimation skeletonAnimation;

	/// <summary>
	/// When true, updateWearShow applies the worn ids from GameData; when false it hides the fixed
	/// wear slot list.
	/// </summary>
	bool m_isShowWear = false;

	/// <summary>
	/// Current worn id per wear type, where 0 means none; set by dressUp and getOff, read by
	/// getWearId.
	/// </summary>
	private int m_clothesId;
	private int m_hatId;
	private int m_decorationId;

	public string defaultAnimationName = "default";
	private bool m_showDefaultAnimation = true;
	/// <summary>
	/// Animation to play when the current one completes; empty means no chaining. changeAnimation
	/// overwrites it with its own nextAnimation argument.
	/// </summary>
	private string m_nextAnimationName = string.Empty;
	private bool m_nextAnimationLoop = true;

	/// <summary>
	/// Name last passed to SetAnimation; used to skip repeat requests and reported through
	/// OnAnimationEnd.
	/// </summary>
	private string m_curentAnimationName = string.Empty;

	public event Action<string> OnAnimationEnd;

	public bool showDefaultAnimation{set { m_showDefaultAnimation = value; }}
	public string nextAnimationName{set { m_nextAnimationName = value; }}
	public bool NextAnimationLoop{set { m_nextAnimationLoop = value; }}

	public bool IsShowWear{get{ return m_isShowWear; }
		set { m_isShowWear = value; }}

	/// <summary>
	/// Awake runs before Start, so the Complete handler is in place before the default animation is
	/// set.
	/// </summary>
	void Awake() {
		initAnimation();
	}

	void Start () {
		// If showDefaultAnimation is set false before Start, no animation starts here, but wear
		// visibility is still applied.
		if (m_showDefaultAnimation) {
			m_curentAnimationName = defaultAnimationName;
			skeletonAnimation.state.SetAnimation(0, defaultAnimationName, true);
		}
		updateWearShow();
	}

	void initAnimation(){
		skeletonAnimation = GetComponent<SkeletonAnimation>();

		if (skeletonAnimation != null && skeletonAnimation.state != null) {
			// Fires each time a track entry completes, including each loop of a looping animation,
			// so a queued next animation takes over at the end of the current cycle.
			skeletonAnimation.state.Complete += delegate(TrackEntry trackEntry) {
				if(OnAnimationEnd != null){
					OnAnimationEnd(m_curentAnimationName);
				}

				if(!m_nextAnimationName.Equals(string.Empty)){
					changeAnimation(m_nextAnimationName, m_nextAnimationLoop);
				} 
			};
		}
	}

	public void changeAnimation(string animationName, bool loop, string nextAnimation = "", bool nextLoop = true){
		// A request for the animation already playing returns at once and leaves the queued next
		// animation unchanged, so a queued name equal to the current one never restarts it.
		if (m_curentAnimationName.Equals (animationName))
			return;
		m_curentAnimationName = animationName;
		// Wear is reapplied after the setup-pose reset so slot visibility matches the current wear
		// state.
		skeletonAnimation.skeleton.SetToSetupPose();
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.SetAnimation (0, m_curentAnimationName, loop);
		updateWearShow();
		m_nextAnimationName = nextAnimation;
		m_nextAnimationLoop = nextLoop;
	}
	public void updateWearShow() {
		if (m_isShowWear) {
			showWearByData ();
		} else {
			hideSlots();
		}
	}

	void showWearByData() {
		int clothesId = GameData.getWearId (CharacterConfigs.WearType.Clothes);
		int hatId = GameData.getWearId (CharacterConfigs.WearType.Hat);
		int decorationId = GameData.getWearId (CharacterConfigs.WearType.Decoration);

		// An id of 0 means nothing is worn for that type. recordData is false because the ids were
		// just read from GameData.
		if(clothesId != 0) dressUp (CharacterConfigs.WearType.Clothes, clothesId, false);
		else getOff (CharacterConfigs.WearType.Clothes, false);

		if(hatId != 0) dressUp (CharacterConfigs.WearType.Hat, hatId, false);
		else getOff (CharacterConfigs.WearType.Hat, false);

		if(decorationId != 0) dressUp (CharacterConfigs.WearType.Decoration, decorationId, false);
		else getOff (CharacterConfigs.WearType.Decoration, false);
	}

	public void setSpeed(float _speed){
		skeletonAnimation.timeScale = _speed;
	}

	void hideSlots(){
		// Fixed slot list hidden when wear is off, separate from the per-type names
		// CharacterConfigs supplies.
		string[] slotNames = new string[]{
			"hat_1","cloth_1","decoration_2","decoration_3","decoration_7","decoration_6"
		};
		for (int i = 0; i < slotNames.Length; i++) {
			showSlot(slotNames[i], false);
		}
	}

	public void showSlot(string slotName, bool visible){
		// Slot names the skeleton does not have are ignored.
		Slot slot = skeletonAnimation.skeleton.FindSlot (slotName);
		if (slot != null){
			slot.Visible = visible;
		}
	}

	void hidePart(CharacterConfigs.WearType wearType){
		string[] slotNames = CharacterConfigs.getSlotNames (wearType);
		for (int i = 0; i < slotNames.Length; i++) {
			showSlot (slotNames [i], false);
		}
	}

	public int getWearId(CharacterConfigs.WearType wearType){
		switch (wearType) {
		case CharacterConfigs.WearType.Clothes:
			return m_clothesId;
		case CharacterConfigs.WearType.Hat:
			return m_hatId;
		case CharacterConfigs.WearType.Decoration:
			return m_decorationId;
		}
		// Types outside the three handled ones report 0, the same as nothing worn.
		return 0;
	}

	void setWearId(CharacterConfigs.WearType wearType, int wearId){
		switch (wearType) {
		case CharacterConfigs.WearType.Clothes:
			m_clothesId = wearId;
			break;
		case CharacterConfigs.WearType.Hat:
			m_hatId = wearId;
			break;
		case CharacterConfigs.WearType.Decoration:
			m_decorationId = wearId;
			break;
		}
	}

	public void dressUp(CharacterConfigs.WearType wearType, int id, bool recordData = true){
		// All slots of the type are hidden first. Then only the slot for this id is shown and
		// given the attachment from the type's atlas and the id's path.
		setWearId (wearType, id);
		hidePart(wearType);

		string slotName = CharacterConfigs.getSlotName (wearType, id);
		string atlasAssetFile = CharacterConfigs.getAtlasAssetFile (wearType);
		string filePath = CharacterConfigs.getWearPath (wearType, id);
		Slot slot = skeletonAnimation.skeleton.FindSlot (slotName);
		slot.Visible = true;
		SpineUtil.changeAttachment (skeletonAnimation.skeleton, slotName, slotName, atlasAssetFile, filePath);
		if(recordData)
			GameData.setWear (wearType, id);
	}

	public Vector3 getDressUpPos(CharacterConfigs.WearType wearType, int id){
		Vector3 pos = new Vector3(0,0,0);
		// Decorations below id 18 use decoretionsPos1 and the rest use decoretionsPos2. For
		// example, id 17 gives Pos1 and id 18 gives Pos2.
		if (wearType == CharacterConfigs.WearType.Clothes)
			pos = dressLayer.clothesPos.position;
		else if (wearType == CharacterConfigs.WearType.Hat)
			pos = dressLayer.hatPos.position;
		else
		if (id < 18)
			pos = dressLayer.decoretionsPos1.position;
		else
			pos = dressLayer.decoretionsPos2.position;

		return pos;
	}

	public void getOff(CharacterConfigs.WearType wearType, bool recordData = true){
		// Sets the id to 0 and hides every slot of the type, without changing any attachments.
		setWearId (wearType, 0);
		hidePart(wearType);
		if(recordData)
			GameData.setWear (wearType, 0);
	}
}
