/*
 * Dresses the shop character by toggling Spine slot visibility and attachments. reset parks it at
 * its start point in the default outfit, and showCharacter slides it to its display point. Each
 * show method switches one outfit part between the default and the changed look.
 */
using UnityEngine;
using DG.Tweening;

public class ShopCharacter : MonoBehaviour {
	/// <summary>
	/// skeleton animation
	/// </summary>
	public Spine.Unity.SkeletonAnimation character;

	private Vector3 m_characterPos;
	private Vector3 m_characterInitPos;

	private void Start() {
		// Adding two Vector2 values gives a Vector3 with z 0, so the character's own z is copied
		// into both points to keep its depth.
		m_characterPos = Native2dScreenUtil.GetScreenCenter() + new Vector2(-3.8f, -5.5f);
		m_characterInitPos = Native2dScreenUtil.GetScreenMiddleRight() + new Vector2(-1.5f, -5.5f);

		Vector3 pos = character.transform.position;
		m_characterPos.z = m_characterInitPos.z = pos.z;

		reset();
	}

	/// <summary>
	/// 重置位置和装扮
	/// </summary>
	public void reset() {
		character.transform.position = m_characterInitPos;
		showHair(true);
		showCloth(true);
		showPants(true);
		showBall(true);
		showSock(true);
		showShoes(true);
	}

	public void showCharacter() {
		// A one-second tween from wherever the character stands, normally the start point set by
		// reset.
		character.transform.DOMove(m_characterPos, 1f, false);
	}

	/// <summary>
	/// 设置发饰
	/// </summary>
	/// <param name="isDefault">If set to <c>true</c> is default.</param>
	public void showHair(bool isDefault) {
		// The default shows hair 1 and 3 and hides 2; the changed look shows only 2.
		character.skeleton.FindSlot("g_hair_2").Visible = !isDefault;
		character.skeleton.FindSlot("g_hair_3").Visible = isDefault;
		character.skeleton.FindSlot("g_hair_1").Visible = isDefault;
	}

	/// <summary>
	/// 设置衣服，1：外套，2：短袖
	/// </summary>
	/// <param name="isDefault">If set to <c>true</c> is default.</param>
	public void showCloth(bool isDefault) {
		string attachName = isDefault ? "g_jacket_1" : "g_jacket_2";
		// Both looks are attachments of the one slot g_jacket_2, so only the attachment name
		// changes.
		character.skeleton.SetAttachment("g_jacket_2", attachName);
	}

	/// <summary>
	/// 设置裙裤，1：裤子，2：裙子
	/// </summary>
	/// <param name="isDefault">If set to <c>true</c> is default.</param>
	public void showPants(bool isDefault) {
		// Pants and skirt are always shown opposite to each other.
		character.skeleton.FindSlot("g_pants").Visible = isDefault;
		character.skeleton.FindSlot("g_skirt_1").Visible = !isDefault;
	}

	public void showBall(bool isDefault) {
		// The ball and the socks are visible only in the changed look.
		character.skeleton.FindSlot("g_ball").Visible = !isDefault;
	}

	public void showSock(bool isDefault) {
		character.skeleton.FindSlot("g_sock_1").Visible = !isDefault;
		character.skeleton.FindSlot("g_sock_2").Visible = !isDefault;
	}

	public void showShoes(bool isDefault) {
		string attachName = isDefault ? "g_shoes_4" : "g_shoes_1";
		// Each of the two shoe slots swaps between two attachments.
		character.skeleton.SetAttachment("g_shoes_1", attachName);

		attachName = isDefault ? "g_shoes_3" : "g_shoes_2";
		character.skeleton.SetAttachment("g_shoes_2", attachName);
	}
}
