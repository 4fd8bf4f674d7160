/*
 * Makes this object pulse forever: it starts at zero scale and, after `delay` seconds, grows to
 * full size and shrinks back in a repeating yoyo loop.
 */
using DG.Tweening;
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClothStar : MonoBehaviour
{
	public float delay;

	public ClothStar ()
	{
	}

	private void Start(){
		transform.localScale = Vector3.zero;
		transform.DOScale (Vector3.one, 0.5f).SetLoops (-1, LoopType.Yoyo).SetDelay(delay);
	}
}
