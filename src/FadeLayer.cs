using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Runs a fade out and back in on its Image. changeView blocks raycasts, fades to opaque over
/// fadeTime after fadeDelayTime and raises onFadeEnd while fully opaque, then fades back over
/// showTime, raises onShowEnd and lets input through again. Start must run before changeView, since
/// Start fetches the Image.
/// </summary>
public class FadeLayer : MonoBehaviour {

    public float fadeDelayTime = 0f;
    public float fadeTime = 0.5f;
    public float showTime = 0.5f;

    public event System.Action onFadeEnd;
    public event System.Action onShowEnd;

    private Image image;

	void Start () {
        image = this.GetComponent<Image>();
        image.raycastTarget = false;
	}

    public void changeView()
    {
        image.raycastTarget = true;
        fade();
    }

    private void fade()
    {
        image.DOFade(1,fadeTime).SetDelay(fadeDelayTime).OnComplete(() => 
        {
            if (onFadeEnd != null)
            {
                onFadeEnd();
            }
            show();
        });
    }

    private void show()
    {
        image.DOFade(0,showTime).OnComplete(() => 
        {
            if (onShowEnd != null)
            {
                onShowEnd();
            }
            image.raycastTarget = false;
        });
    }

}
