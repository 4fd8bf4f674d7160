/*
 * Runs the home screen. It plays the intro animations and sounds, reveals the play button, and
 * sends button presses to the shop, rate, privacy, reset and play actions. `m_clickEnable` stays
 * false until the intro ends and goes back to false once play is pressed, so taps during those
 * times are ignored. While an interstitial ad shows, game time is paused and then restored when
 * the ad is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Spine.Unity.Modules;

public class HomeUIController : MonoBehaviour
{
	public SkeletonGraphic logo;

	public SkeletonAnimation girl;

	public GameObject playBtn;

	private bool m_clickEnable;

	/// <summary>
	/// The handlers are added here and removed in `OnDisable`, so a disabled controller does not
	/// react to ad events.
	/// </summary>
	private void OnEnable()
	{
		PluginManager.Instance.OnAdsShowHandler += OnAdsShow;
		PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemove;
	}

	private void OnDisable()
	{
		PluginManager.Instance.OnAdsShowHandler -= OnAdsShow;
		PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemove;
	}

	private void OnAdsShow(AdType adType)
	{
		if (adType == AdType.InterstitalAds)
		{
			Time.timeScale = 0f;
		}
	}

	private void OnAdsRemove(AdType adType)
	{
		if (adType == AdType.InterstitalAds)
		{
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// The logo and girl animations are frozen for one second, then resumed. After that, completion
	/// handlers chain each one into its looping follow-up clip. The play button appears six seconds
	/// after the sounds are queued, so about seven seconds after the scene starts.
	/// </summary>
	private IEnumerator Start()
	{
		this.initBtns();
		this.logo.AnimationState.TimeScale = 0f;
		this.girl.state.TimeScale = 0f;
		this.playBtn.SetActive(false);

		yield return new WaitForSeconds(1f);
		this.logo.AnimationState.TimeScale = 1f;
		this.girl.state.TimeScale = 1f;
		// When the logo's intro clip "animation" completes, the looping "animation2" takes its
		// place.
		this.logo.AnimationState.Complete += delegate(TrackEntry trackEntry)
		{
			if (trackEntry.Animation.name.Equals("animation"))
			{
				this.logo.AnimationState.SetAnimation(0, "animation2", true);
			}
		};
		this.girl.state.Complete += delegate(TrackEntry trackEntry)
		{
			if (trackEntry.Animation.name.Equals("animation2"))
			{
				// Tracks are cleared first, so nothing of the finished clip stays blended when
				// "animation3" begins looping.
				this.girl.state.ClearTracks();
				this.girl.state.SetAnimation(0, "animation3", true);
			}
		};
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
		AudioManager.Instance.PlaySoundEffect("HomePage/hannah01", 1f, 1f);
		AudioManager.Instance.PlaySoundEffect("UI/heart", 1f, 2f);
		yield return new WaitForSeconds(6f);
		this.showPlayBtn();
	}

	private void initBtns()
	{
		// The buttons are found by absolute scene path, so each must sit directly under a root
		// object named "Canvas" with exactly these names.
		EventTriggerListener.Get(GameObject.Find("/Canvas/btn_shop")).OnDown += OnClickButton;
		EventTriggerListener.Get(GameObject.Find("/Canvas/btn_rateus")).OnDown += OnClickButton;
		EventTriggerListener.Get(GameObject.Find("/Canvas/btn_privacy")).OnDown += OnClickButton;
		EventTriggerListener.Get(GameObject.Find("/Canvas/btn_reset")).OnDown += OnClickButton;
		EventTriggerListener.Get(this.playBtn).OnDown += OnClickButton;
	}

	private void showPlayBtn()
	{
		this.m_clickEnable = true;
		this.playBtn.SetActive(true);
		// The button grows from zero to full size over half a second.
		this.playBtn.transform.localScale = Vector3.zero;
		this.playBtn.transform.DOScale(1f, 0.5f);
	}

	private void OnClickButton(GameObject go, PointerEventData eventData)
	{
		if (!this.m_clickEnable || !base.enabled)
		{
			return;
		}
		// Actions are chosen by the pressed object's name, so the play button object must be named
		// "btn_play" for `clickPlay` to run.
		switch (go.name)
		{
		case "btn_shop":
			this.clickShop();
			break;
		case "btn_rateus":
			this.clickRateUs();
			break;
		case "btn_privacy":
			this.clickPrivacy();
			break;
		case "btn_reset":
			this.clickReset();
			break;
		case "btn_play":
			this.clickPlay(go, eventData);
			break;
		}
	}

	private void clickPlay(GameObject go, PointerEventData eventData)
	{
		// Clicks are turned off first, so repeated taps during the scene change do not start it
		// again.
		this.m_clickEnable = false;
		AudioManager.Instance.PlaySoundEffect("UI/button", 1f, 0f);
		AudioManager.Instance.PlaySoundEffect("HomePage/hannah02", 1f, 0.1f);
		GameObject particle = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("particles_play_button"));
		particle.transform.SetParent(GameObject.Find("/Canvas").transform, false);
		// The particle effect is placed at the pressed button's world position, under the canvas.
		particle.transform.position = go.transform.position;
		MySceneManager.Instance.replaceSceneNoAds("StoryPage", true, 1.6f);
	}

	private void clickShop()
	{
		ShopController.ShowShop(GameObject.Find("/Canvas").transform);
	}

	private void clickRateUs()
	{
		RateUS.ShowRateUS(GameObject.Find("/Canvas").transform, null);
	}

	private void clickPrivacy()
	{
		Application.OpenURL("http://www.studio.example/privacy-policy/");
	}

	private void clickReset()
	{
		ConfirmPopUpController confirmPopUpController = ConfirmPopUpController.CreateAlert();
		confirmPopUpController.Show("Are you sure you want to reset the game?", delegate(bool reset)
		{
			if (reset)
			{
				// Runs `completeLevel` with 0 for level ids 1 to 5. After that, only id 1 is set
				// as the highest available level and the character position goes back to 1.
				for (int i = 1; i < 6; i++)
				{
					GameData.Instance.completeLevel(i, 0);
				}
				GameData.Instance.setMaxAvailableId(1);
				GameData.Instance.setCharacterPosition(1);
			}
		});
	}
}
