/*
 * Configures a panel effect that comes in upward with an overshoot and goes away by shrinking
 * before being destroyed. It also fades an optional dimming mask.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ViewEffect : UIEffect
{

	public Image mask;

	public ViewEffect ()
	{
	}

	/// <summary>
	/// These settings are placed in `Awake` so they are set before the base `Start` runs.
	/// </summary>
	void Awake(){
		autoShow = false;
		disAppearAffterEffect = false;
		appearDirection = AppearDirection.Up;
		targetType = TargetType.CURRENT;
		appearOffset = 9;
		tweenTime = 0.8f;
	}


	protected override void Start ()
	{
		base.Start ();
		// The mask starts fully transparent, fades to half opacity on show, and fades back to
		// clear on disappear.
		if (mask != null) {
			Color c = mask.color;
			c.a = 0;
			mask.color = c;
		}
	}

	public override void show(){
		if (mask != null) {
			mask.DOFade (0.5f, 0.25f);
		}
		effectTarget.DOLocalMove (targetPos, tweenTime).SetEase (Ease.OutBack).OnComplete (()=>{
			showEnd();		
		});
	}

	public override void disAppear(){
		if (mask != null) {
			mask.DOFade (0,0.25f );
		}
		// The object is destroyed after the shrink finishes, so the effect cannot be shown again.
		effectTarget.DOScale (Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete (()=>{
			disAppearEnd();
			GameObject.Destroy(gameObject);
		});
	}
}
