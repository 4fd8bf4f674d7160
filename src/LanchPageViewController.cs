/*
 * Runs once at launch. It loads saved game and unlock data, and sets the master volume from the
 * audio setting. It marks ads as removed when a full or ads purchase is stored, and fills in
 * defaults on first run. Then it starts the music and moves to the home page.
 */
using DG.Tweening;
using UnityEngine;
using Native2DPlugin;

public class LanchPageViewController : MonoBehaviour
{
	public AudioClip bgMusic;

	private void Awake()
	{
	}

	private void Start()
	{
		// Both loads come first because every check below reads the values they set.
		GameData.Instance.loadDatas();
		UnlockManager.instance.loadData();
		AudioListener.volume = GameData.Instance.AudioOn ? 1 : 0;
		if (UnlockManager.instance.isFullUnlocked  || UnlockManager.instance.isAdsUnlocked) {
			PluginManager.Instance.IsAdRemovedByIAP = true;
		}
		if (GameData.Instance.isFirstRun()) {
			GameData.Instance.initGameData ();
		}
		AudioManager.Instance.PlayBgMusic (bgMusic, true);
		MySceneManager.Instance.replaceSceneNoAds ("HomePage",false,4);
	}
}
