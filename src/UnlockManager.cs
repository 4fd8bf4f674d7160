/*
 * Stores purchase unlock flags and decides whether an item or level is locked, using a single
 * lazily created shared instance. `loadData` reads the four flags from PlayerPrefs, and each
 * property setter writes its flag back and saves right away. `Islocked` checks purchases first,
 * then per-item records written by `SaveUnlock`. Those records hold either a once-only mark or a
 * minute timestamp that keeps the item open for 1440 minutes.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class UnlockManager
{
	public const string EVENT_UNLOCK_TOOLS = "event_unlock_tools";
	public const string EVENT_UNLOCK_LEVELS = "event_unlock_levels";
	public const string EVENT_UNLOCK_ADS = "event_unlock_ads";
	public const string EVENT_UNLOCK_FULL = "event_unlock_full";

	private bool m_isFullUnlocked;

	private bool m_isToolsUnlocked;

	private bool m_isLevelsUnlocked;

	private bool m_isAdsUnlocked;

	private static UnlockManager m_instance;

	private UnlockManager()
	{
	}

	public bool isFullUnlocked {
		get { return m_isFullUnlocked; }
		set { 
			m_isFullUnlocked = value;
			if (m_isFullUnlocked) {
				PlayerPrefs.SetInt (AppConfigs.Iapid_Full, 1);
			} else {
				PlayerPrefs.SetInt (AppConfigs.Iapid_Full, 0);
			}
			PlayerPrefs.Save ();
		}
	}

	public bool isToolsUnlocked {
		get { return m_isToolsUnlocked; }
		set { 
			m_isToolsUnlocked = value;
			if (m_isToolsUnlocked) {
				PlayerPrefs.SetInt (AppConfigs.Iapid_Tools, 1);
			} else {
				PlayerPrefs.SetInt (AppConfigs.Iapid_Tools, 0);
			}
			PlayerPrefs.Save ();
		}
	}

	public bool isLevelsUnlocked {
		get { return m_isLevelsUnlocked; }
		set { 
			m_isLevelsUnlocked = value;
			if (m_isLevelsUnlocked) {
				PlayerPrefs.SetInt (AppConfigs.Iapid_Levels, 1);
			} else {
				PlayerPrefs.SetInt (AppConfigs.Iapid_Levels, 0);
			}
			PlayerPrefs.Save ();
		}
	}

	public bool isAdsUnlocked {
		get { return m_isAdsUnlocked; }
		set { 
			m_isAdsUnlocked = value;
			if (m_isAdsUnlocked) {
				PlayerPrefs.SetInt (AppConfigs.Iapid_Ads, 1);
			} else {
				PlayerPrefs.SetInt (AppConfigs.Iapid_Ads, 0);
			}
			PlayerPrefs.Save ();
		}
	}

	public static UnlockManager instance {
		get {
			if (m_instance == null) {
				m_instance = new UnlockManager ();
			}
			return m_instance;
		}
	}

	public void loadData()
	{
		// A stored value of 1 means unlocked. A missing key or any other value reads as false.
		m_isFullUnlocked = PlayerPrefs.GetInt (AppConfigs.Iapid_Full, 0) == 1 ? true : false;
		m_isToolsUnlocked = PlayerPrefs.GetInt (AppConfigs.Iapid_Tools, 0) == 1 ? true : false;
		m_isLevelsUnlocked = PlayerPrefs.GetInt (AppConfigs.Iapid_Levels, 0) == 1 ? true : false;
		m_isAdsUnlocked = PlayerPrefs.GetInt (AppConfigs.Iapid_Ads, 0) == 1 ? true : false;
	}

	public enum UnLockTime
	{
		None,
		UnLockOnce,
		UnLockInTime,	//unlock in 1 day
	}

	public bool Islocked( UnLockTime unlockTime,string lockId,MiniShopController.ShopType shopType)
	{
		// The full purchase opens everything. A levels or tools purchase opens only items of that
		// shop type.
		if (m_isFullUnlocked) {
			return false;
		} else if (shopType == MiniShopController.ShopType.Levels && m_isLevelsUnlocked) {
			return false;
		} else if (shopType == MiniShopController.ShopType.Tools && m_isToolsUnlocked) {
			return false;
		}

		// An item with no lock id is never locked.
		if (string.IsNullOrEmpty (lockId)) {
			return false;
		}

		if (unlockTime == UnLockTime.UnLockOnce) {
			if (PlayerPrefs.GetInt (lockId, 0) == 1) {
				return false;
			}
		} else if (unlockTime == UnLockTime.UnLockInTime) {
			// The current time is converted from 100-nanosecond ticks to whole minutes.
			int current = (int)(System.DateTime.Now.Ticks * 0.0000001f / 60);
			// With no saved record, the default is 48 × 60 = 2880 minutes ago, which is more than
			// 1440, so the item counts as locked. For example, if unlocked at minute 1000, it is
			// open at minute 2000 (a difference of 1000) but locked again at minute 2500 (a
			// difference of 1500).
			int beforeTick = PlayerPrefs.GetInt (lockId,current - 48 * 60);
			if (current - beforeTick < 1440) {
				return false;
			}
		}
		// The `None` rule, and any case not opened above, counts as locked.
		return true;
	}

	/// <summary>
	/// Saves nothing for an empty id or for `None`. The daily rule stores the current minute, which
	/// starts a new 1440-minute window in `Islocked`.
	/// </summary>
	public void SaveUnlock(UnLockTime unlockTime,string lockId)
	{
		if (!string.IsNullOrEmpty (lockId)) {
			if (unlockTime == UnLockTime.UnLockOnce) {
				PlayerPrefs.SetInt (lockId, 1);
				PlayerPrefs.Save ();
			} else if (unlockTime == UnLockTime.UnLockInTime) {
				int current = (int)(System.DateTime.Now.Ticks * 0.0000001f / 60);
				PlayerPrefs.SetInt (lockId, current);
				PlayerPrefs.Save ();
			}
		}
	}

	public bool isLevelLocked(int levelId)
	{
		if (m_isFullUnlocked || m_isLevelsUnlocked) {
			return false;
		}

		// A level is open when its id is at or below the highest available id in the game data.
		if (levelId <= GameData.Instance.MaxAvailableId) {
			return false;
		}

		return true;
	}
}
