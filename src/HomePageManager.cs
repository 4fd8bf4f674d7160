/*
 * Starts the home page background music and shows a quit confirmation when Escape is pressed.
 * `m_showQuitDialog` keeps more than one dialog from opening at a time.
 */
using UnityEngine;

public class HomePageManager : MonoBehaviour
{
	/// <summary>
	/// The background music.
	/// </summary>
	public AudioClip bgMusic;

	private bool m_showQuitDialog;

	public HomePageManager()
	{
	}

	private System.Collections.IEnumerator Start()
	{
		// Music starts 0.1 seconds after the scene begins, not in the first frame.
		yield return new WaitForSeconds(0.1f);
		AudioManager.Instance.PlayBgMusic(bgMusic, true);
	}

	// Update is called once per frame
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && !this.m_showQuitDialog)
		{
			this.m_showQuitDialog = true;
			ConfirmPopUpController confirmPopUpController = ConfirmPopUpController.CreateAlert();
			confirmPopUpController.Show("Are you sure you want to quit this game?", delegate(bool result)
			{
				// The flag is cleared whatever the answer, so Escape can open the dialog again
				// after a cancel.
				this.m_showQuitDialog = false;
				if (result)
				{
					PluginManager.Instance.QuitGame();
				}
			});
		}
	}
}
