/*
 * Small purchase popup from the MiniShopPopUp prefab, offering either the tools or the levels
 * package, plus the full package, the main shop, a free reward ad and close. ShowMiniShop sets the
 * shop type in the same frame as instantiation, before Start runs. Start then wires pointer-down
 * buttons, hides the unused package button, plays the entry effect and registers with
 * PopUpManager; OnDestroy unregisters. Buy clicks check UnlockManager and call BuyByIapId, and
 * CheckIapId records the unlock and dispatches an event.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class MiniShopController : PurchaseController
{
	public enum ShopType{Tools, Levels};

	private ViewEffect m_viewEffect;

	private ShopType m_shopType;

	/// <summary>
	/// Write-only, and initByShopType reads it once during Start, so setting it after Start has no
	/// effect. If it is never set it stays Tools, the first enum value.
	/// </summary>
	public ShopType shopType
	{
		set{ 
			m_shopType = value;	
		}
	}

	public static MiniShopController ShowMiniShop(Transform parent, ShopType shopType)
	{
		GameObject popUp = GameObject.Instantiate (Resources.Load<GameObject> ("MiniShopPopUp"));
		// Passing false keeps the prefab's local layout under the new parent rather than its world
		// position.
		popUp.transform.SetParent (parent, false);
		MiniShopController controller = popUp.transform.GetComponent<MiniShopController> ();
		controller.shopType = shopType;
		return controller;
	}

	// Use this for initialization
	void Start ()
	{
		// These listeners fire on pointer down, not on release.
		EventTriggerListener.Get (transform.FindChild ("Content/btn_close").gameObject).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
			OnClickClose ();
		};
		EventTriggerListener.Get (transform.FindChild ("Content/btn_full").gameObject).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
			OnClickBuyFull ();
		};
		EventTriggerListener.Get (transform.FindChild ("Content/btn_mainShop").gameObject).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
			OnClickMainShop ();
		};
		EventTriggerListener.Get (transform.FindChild ("Content/btn_getFree").gameObject).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
			OnClickGetFree ();
		};

		initByShopType ();

		
		m_viewEffect = GetComponent<ViewEffect>();
		m_viewEffect.delayShow (0.1f);

		// After a 0.5 second wait, every ScaleEffect under this popup is shown.
		StartCoroutine (showEffects ());
		playOpenSound ();
		PopUpManager.Instance.addView (transform);
	}

	/// <summary>
	/// Only the button that matches the shop type gets a listener, and the other is deactivated.
	/// For example, Levels hooks btn_levels and hides btn_tools.
	/// </summary>
	private void initByShopType()
	{
		GameObject toolsRoot = transform.FindChild ("Content/btn_tools").gameObject;
		GameObject levelsRoot = transform.FindChild ("Content/btn_levels").gameObject;

		if (m_shopType == ShopType.Tools) {
			EventTriggerListener.Get (toolsRoot).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
				OnClickBuyTools ();
			};
			levelsRoot.SetActive (false);
		} else {
			EventTriggerListener.Get (levelsRoot).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
				OnClickBuyLevels ();
			};
			toolsRoot.SetActive (false);
		}
	}

	private void OnDestroy()
	{
		PopUpManager.Instance.removeView (transform);
	}

	private IEnumerator showEffects()
	{
		yield return new WaitForSeconds(0.5f);

		var effects = transform.GetComponentsInChildren<ScaleEffect>();

		foreach( var effect in effects ){
			effect.show();
		}
	}


	private void OnClickBuyFull()
	{
		// The full package counts as owned if its own flag is set or if tools, levels and ads are
		// all unlocked. With only tools and levels unlocked, the purchase still goes ahead.
		if (UnlockManager.instance.isFullUnlocked
		    || (UnlockManager.instance.isToolsUnlocked && UnlockManager.instance.isLevelsUnlocked && UnlockManager.instance.isAdsUnlocked)) {
			Debug.Log ("you have already buy it");
			PluginManager.Instance.internalSDk.popAlertDialog ("You have already purchased this package!");
		} else {
			BuyByIapId (AppConfigs.Iapid_Full);
		}
	}

	private void OnClickBuyTools()
	{
		if (UnlockManager.instance.isFullUnlocked
			|| UnlockManager.instance.isToolsUnlocked) {
			Debug.Log ("you have already buy it");
			PluginManager.Instance.internalSDk.popAlertDialog ("You have already purchased this package!");
		} else {
			BuyByIapId (AppConfigs.Iapid_Tools);
		}
	}

	private void OnClickBuyLevels()
	{
		if (UnlockManager.instance.isFullUnlocked
			|| UnlockManager.instance.isLevelsUnlocked) {
			Debug.Log ("you have already buy it");
			PluginManager.Instance.internalSDk.popAlertDialog ("You have already purchased this package!");
		} else {
			BuyByIapId (AppConfigs.Iapid_Levels);
		}
	}

	private void OnClickMainShop()
	{
		// Closes this popup first, then opens the full shop under the scene's root Canvas.
		doClose ();
		ShopController.ShowShop (GameObject.Find("/Canvas").transform);
	}

	private void OnClickGetFree()
	{
		// With no network the reward ad is not attempted, and an alert is shown instead.
		if (!PluginManager.netAvailable) {
			AlertPopUp alert = AlertPopUp.CreateAlert ();
			alert.Show ("Please check your internet & try again later.");
			return;
		}
		
		RectTransform prefab = Resources.Load<RectTransform> ("RewardAds");
		// If the RewardAds prefab is missing, nothing happens and the popup stays open.
		if (prefab) {
			RectTransform rt = Instantiate (prefab);
			var rewardAds = rt.GetComponent<RewardAds> ();
			rewardAds.OnReward += getFreeSuccess;
			rt.SetParent (GameObject.Find ("/Canvas").transform, false);
		}
	}

	/// <summary>
	/// Reward callback: OnGetFree fires only for an unskipped ad that has subscribers, but the
	/// popup closes either way.
	/// </summary>
	private void getFreeSuccess(string itemName, int amount, bool isSkipped)
	{
		if (!isSkipped && OnGetFree != null) {
			OnGetFree ();
		}

		doClose ();
	}

	private void OnClickClose()
	{
		// doClose disables this component, so this check makes repeated close taps do nothing.
		if (enabled) {
			doClose ();
		}
	}

	private void doClose()
	{
		playCloseSound ();
		m_viewEffect.disAppear ();
		this.enabled = false;
	}

	/// <summary>
	/// Maps a purchased product id to its UnlockManager flag and broadcasts the matching event; the
	/// full package also sets IsAdRemovedByIAP. Any other id changes nothing here.
	/// </summary>
	protected override void CheckIapId(string iapId)
	{
		if (iapId == AppConfigs.Iapid_Full) {
			PluginManager.Instance.IsAdRemovedByIAP = true;
			UnlockManager.instance.isFullUnlocked = true;
			Messenger.DispatchEvent ("event_unlock_full");
		} else if (iapId == AppConfigs.Iapid_Tools) {
			UnlockManager.instance.isToolsUnlocked = true;
			Messenger.DispatchEvent ("event_unlock_tools");
		} else if (iapId == AppConfigs.Iapid_Levels) {
			UnlockManager.instance.isLevelsUnlocked = true;
			Messenger.DispatchEvent ("event_unlock_levels");
		}
	}

	/// <summary>
	/// Raised after the player watches a reward ad without skipping it.
	/// </summary>
	public event Action OnGetFree;

}
