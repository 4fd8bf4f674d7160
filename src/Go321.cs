/*
 * Plays a countdown: each sprite in sprites is shown in turn with a pulse up to scale 1.4 and back
 * to 1, while the mask is active. Afterwards it clears the image, hides the mask and raises
 * OnAnimationEnd, which TrainingUI uses to start training.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
public class Go321 : MonoBehaviour
{

	public Sprite[] sprites;
	public Transform mask;
	public Image numImage;

	public event Action OnAnimationEnd;


	// Use this for initialization
	void Start()
	{

	}
	public void show321GO()
	{
		StartCoroutine(changeSprite());
	}
	IEnumerator changeSprite()
	{
		mask.gameObject.SetActive(true);
		numImage.color = new Color(1f,1f,1f,1f);
		AudioManager.Instance.PlaySoundEffect("Training/ShortCountdown");
		for(var i = 0;i < this.sprites.Length;i++)
		{
			numImage.sprite = sprites[i];
			numImage.SetNativeSize();
			transform.localScale = Vector3.one;
			var seq = DOTween.Sequence();
			seq.Append(this.numImage.transform.DOScale(1.4f, 0.3f));
			seq.Append(this.numImage.transform.DOScale(1f, 0.3f));
			seq.Play();
			// Each pulse takes 0.6 seconds, so the 0.7 second wait lets it finish before the next
			// sprite. Three sprites take 2.1 seconds in total.
			yield return new WaitForSeconds(.7f);
		}
		numImage.sprite = null;
		// Alpha zero keeps the image invisible once its sprite has been cleared.
		numImage.color = new Color(1f,1f,1f,0f);
		mask.gameObject.SetActive(false);

		if(OnAnimationEnd != null){
			OnAnimationEnd();
		}
	}
}
