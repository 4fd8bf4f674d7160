/*
 * Base behaviour that gives subclasses one-line calls for the popup open and close sounds.
 */
using UnityEngine;

public class SoundView : MonoBehaviour
{
	protected void playOpenSound() {
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_Pop_Up_Open, 1f, 0f);
	}

	protected void playCloseSound() {
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_Pop_Up_Close, 1f, 0f);
	}
}
