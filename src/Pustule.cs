/*
 * Each stage swaps the sprite and plays a scale tween; reset returns the pimple to NeedClear with
 * the sprite cached in Start.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A pimple that goes NeedClear, then Broken, then Pastered, then DisAppear.
/// </summary>
public class Pustule : MonoBehaviour {

	private Sprite m_nomalSprite;
	public Sprite brokenSprite;
	private PustuleType m_pustuleType;

	public enum PustuleType{
		NeedClear,
		Broken,
		Pastered,
		DisAppear
	}

	public PustuleType pustuleType{
		get{
			return m_pustuleType;
		}
	}

	// Use this for initialization
	void Start () {
		m_nomalSprite = GetComponent<SpriteRenderer> ().sprite;
	}

	public void reset(){
		transform.DOKill ();
		transform.localScale = Vector3.one;
		m_pustuleType = PustuleType.NeedClear;
		GetComponent<SpriteRenderer> ().sprite = m_nomalSprite;
	}

	public void broken(){
		GetComponent<SpriteRenderer> ().sprite = brokenSprite;
		transform.localScale = Vector3.one * 0.2f;
		// The broken sprite grows from a fifth of its size to full size over 1.5 seconds.
		transform.DOScale (Vector3.one,1.5f);
		m_pustuleType = PustuleType.Broken;
	}

	public void paster(Sprite sprite){
		// Killing the growth tween first stops it from overriding the plaster's smaller 0.5 end
		// scale.
		transform.DOKill ();
		GetComponent<SpriteRenderer> ().sprite = sprite;
		transform.localScale = Vector3.one * 0.2f;
		transform.DOScale (Vector3.one * 0.5f,1.5f);
		m_pustuleType = PustuleType.Pastered;
	}

	//消失
	public void disAppear(){
		// Shrinks to nothing in one second; the object stays active and only its scale reaches
		// zero.
		m_pustuleType = PustuleType.DisAppear;
		transform.DOKill ();
		transform.DOScale (Vector3.zero,1f);
	}
}
