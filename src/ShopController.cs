/*
 * Full shop popup from the ShopPopUp prefab, selling the full, tools, levels and ads packages and
 * offering a restore. Start wires pointer-down listeners to each button, plays the entry effect
 * after a short delay and registers with PopUpManager, which OnDestroy undoes. Buy clicks refuse
 * packages already owned according to UnlockManager and otherwise call BuyByIapId. CheckIapId
 * records the purchased unlock and dispatches an event.
 */
using UnityEngine;
using System.Collections;

public class ShopController : PurchaseController
{
	private ViewEffect m_viewEffect;

	/// <summary>
	/// Returns nothing, so callers cannot reach the controller. Passing false keeps the prefab's
	/// local layout under parent.
	/// </summary>
	public static void ShowShop(Transform parent)
	{
		GameObject popUp = GameObject.Instantiate (Resources.Load<GameObject> ("ShopPopUp"));
		popUp.transform.SetParent (parent, false);
	}

	// Use this for initialization
	void Start ()
	{
		EventTriggerListener.Get (transform.FindChild ("Content/btn_close").gameObject).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
			OnClickClose ();
		};
		EventTriggerListener.Get (transform.FindChild ("Content/btn_full").gameObject).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
			OnClickBuyFull ();
		};
		EventTriggerListener.Get (transform.FindChild ("Content/btn_tools").gameObject).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
			OnClickBuyTools ();
		};
		EventTriggerListener.Get (transform.FindChild ("Content/btn_levels").gameObject).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
			OnClickBuyLevels ();
		};
		EventTriggerListener.Get (transform.FindChild ("Content/btn_ads").gameObject).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
			OnClickBuyAds ();
		};
		EventTriggerListener.Get (transform.FindChild ("Content/btn_restore").gameObject).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) => {
			OnClickShopRestore ();
		};
		
		m_viewEffect = GetComponent<ViewEffect>();
		m_viewEffect.delayShow (0.1f);

		// After 0.5 seconds, every child ScaleEffect is shown.
		StartCoroutine (showEffects ());
		playOpenSound ();
		PopUpManager.Instance.addView (transform);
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
		// The full package is refused if its flag is set or if all three separate packages are
		// owned, so buying tools, levels and ads one by one also blocks it.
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

	private void OnClickBuyAds()
	{
		// The ads package is refused if either the full package or the ads package itself is
		// already unlocked.
		if (UnlockManager.instance.isFullUnlocked
			|| UnlockManager.instance.isAdsUnlocked) {
			Debug.Log ("you have already buy it");
			PluginManager.Instance.internalSDk.popAlertDialog ("You have already purchased this package!");
		} else {
			BuyByIapId (AppConfigs.Iapid_Ads);
		}
	}

	private void OnClickShopRestore()
	{
		// Hands the whole restore over to the base class Restore.
		Restore ();
	}

	private void OnClickClose()
	{
		// Ignores taps once doClose has disabled this component.
		if (enabled) {
			doClose ();
		}
	}

	/// <summary>
	/// Plays the close sound, starts the ViewEffect exit and disables this component; nothing here
	/// destroys the popup.
	/// </summary>
	private void doClose()
	{
		playCloseSound ();
		m_viewEffect.disAppear ();
		this.enabled = false;
	}

	/// <summary>
	/// Maps a purchased id to its unlock flag and event; unknown ids change nothing.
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
		} else if (iapId == AppConfigs.Iapid_Ads) {
			// Both the ads package and the full package set IsAdRemovedByIAP.
			PluginManager.Instance.IsAdRemovedByIAP = true;
			UnlockManager.instance.isAdsUnlocked = true;
			Messenger.DispatchEvent ("event_unlock_ads");
		}
	}


}
