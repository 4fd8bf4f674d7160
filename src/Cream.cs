/*
 * Animates the cream blob and turns drag strokes into a three-stage spreading effect. showCream
 * grows the blob in over 3 seconds and then enables swabbing. Each drag event grows the blob a
 * little, and passing a scale threshold swaps in the next sprite while the old sprite fades out on
 * a second image. Reaching the last stage hands control back through BodyCreamView.swabCreamEnd.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class Cream : MonoBehaviour {

	public BodyCreamView bodyCreamView;
	public Image defaultImage;
	public Image fadeImage;
	public UGUISwab swab;
	public Sprite sprite1;
	public Sprite sprite2;
	public Sprite sprite3;
	private bool m_swabEnable;
	private int m_step;
	private string m_SoundId = string.Empty;

	void Start () {
		swab.OnDragAction += OnDragCream;
    }

	public void reset(){
		gameObject.SetActive (false);
		defaultImage.sprite = sprite1;
		defaultImage.color = new Color (1f, 1f, 1f, 1f);
		fadeImage.color = new Color (1f, 1f, 1f, 0f);
		m_swabEnable = false;
	}

	public void showCream(){
		gameObject.SetActive (true);
		defaultImage.color = new Color (1f, 1f, 1f, 0f);
		defaultImage.DOFade (1,3f);
		defaultImage.transform.localScale = new Vector3 (0f,1f,1f);
		defaultImage.transform.DOScaleX (1f, 3f).OnComplete (()=>{
			m_swabEnable = true;
			m_step = 1;
			bodyCreamView.showHandTips();
		});
	}

	void OnDragCream(UGUISwab drag, PointerEventData eventData){
		if (!m_swabEnable) {
			return;
		}

		// Stage 4 means swabbing is over, so any further drags do nothing.
		if (m_step > 0 && m_step < 4) {

			if(m_step == 1){
				bodyCreamView.hideHandTips();
				Indicators.Instance.removeIndicator (gameObject.name);
				// The threshold is tested before this event's growth is applied; starting from
				// scale 1 with 0.008 added per event, about 38 drag events pass before stage 2.
				if(defaultImage.transform.localScale.x > 1.3f){
					m_step = 2;
					fadeCream(defaultImage.sprite,1.5f);
					defaultImage.sprite = sprite2;
				}
			}else if(m_step == 2){
				if(defaultImage.transform.localScale.x > 1.6899998f){
					m_step = 3;
					fadeCream(defaultImage.sprite,1.5f);
					defaultImage.sprite = sprite3;
				}
			}else if(m_step == 3){
				if(defaultImage.transform.localScale.x > 2.1969998f){
					m_step = 4;
					fadeCream(defaultImage.sprite,2.5f,()=>{
						bodyCreamView.swabCreamEnd();
					});
					defaultImage.color = new Color (1f, 1f, 1f,0);
				}
			}

			Vector3 newSize = defaultImage.transform.localScale + new Vector3 (0.008f, 0.008f, 0);
			// Growth stops just under 2.2, which still lets stage 3 pass its 2.1969998 threshold.
			if (newSize.x < 2.2f) {
				defaultImage.transform.localScale = newSize;
			}

			playLoopSound ();
		}
	}

	void playLoopSound(){
		// Only one clip plays at a time; stopSound ends it after 0.5 seconds, so steady dragging
		// replays the sound roughly every half second.
		if (string.IsNullOrEmpty (m_SoundId)) {
			m_SoundId = AudioManager.Instance.PlayMusic ("Spa/cream_use");
			StartCoroutine (stopSound ());
		}
	}

	IEnumerator stopSound(){
		yield return new WaitForSeconds (0.5f);
		if (!string.IsNullOrEmpty (m_SoundId)) {
			AudioManager.Instance.StopMusicByGUID (m_SoundId);
			m_SoundId = string.Empty;
		}
	}

	void fadeCream(Sprite sprite,float time,System.Action callback = null){
		fadeImage.sprite = sprite;
		fadeImage.DOKill();
		// The fading copy takes the current scale so it sits exactly over the new sprite while it
		// fades out.
		fadeImage.transform.localScale = defaultImage.transform.localScale;
		fadeImage.color = new Color (1f, 1f, 1f, 1f);
		fadeImage.DOFade (0f, time).OnComplete (() => {
			if(callback != null){
				callback();
			}
		});
	}
}
