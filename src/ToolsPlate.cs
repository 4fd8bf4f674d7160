/*
 * Slides the tools plate between local x -200 and x 0 with DOTween. During each slide
 * touchBlockLayer is active so input is blocked, and OnPopTools or OnHideTools is raised when the
 * slide ends.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class ToolsPlate : MonoBehaviour {

    public event Action OnPopTools;
    public event Action OnHideTools;
	public Transform touchBlockLayer;

	// Use this for initialization
	void Start () 
	{
        // This shift is relative to the laid-out position, while popTools and hideTools move to
        // the absolute x values 0 and -200.
        transform.localPosition = transform.localPosition + new Vector3(-200, 0, 0);
	}
	
	public void popTools(){
        touchBlockLayer.gameObject.SetActive(true);

		transform.DOLocalMoveX (0, 1).SetEase (Ease.OutBack).SetDelay(0.5f).OnComplete (delegate {
            touchBlockLayer.gameObject.SetActive(false);

			if(OnPopTools != null){
				OnPopTools();
			}
		});

		// The sound starts with the same 0.5 s delay as the slide.
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.5f);
	}

	public void hideTools(float delay = 0f){
        touchBlockLayer.gameObject.SetActive(true);

		transform.DOLocalMoveX (-200, 1).SetDelay(delay).OnComplete (delegate {
            touchBlockLayer.gameObject.SetActive(false);

			if(OnHideTools != null){
				OnHideTools();
			}
		});
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, delay);
	}

	public void hideImediately(){
		// The plate snaps here without a tween, so touchBlockLayer is not touched and OnHideTools
		// is not raised.
		transform.localPosition = new Vector3 (-200, transform.localPosition.y, transform.localPosition.z);
	}
}
