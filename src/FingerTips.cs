using UnityEngine;
using DG.Tweening;

/// <summary>
/// Create puts a fingerTips prefab from Resources under the root Canvas; showTips slides it from
/// one point to another, and showScale pulses its scale in place.
/// </summary>
public class FingerTips : MonoBehaviour {


	void Start () {
	
	}

    public static FingerTips Create(){
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("fingerTips"));
        go.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        return go.GetComponent<FingerTips>();
    }

    public void showTips(Vector3 startPos, Vector3 toPos, float tweenTime = 2f,int loopCount = -1)
    {
        transform.position= startPos;
        // The default loopCount of -1 loops forever, so the hide in OnComplete runs only for a
        // finite count; with 1, the finger moves once and then hides.
        transform.DOMove(toPos, tweenTime,false).SetEase(Ease.OutCubic).SetLoops(loopCount).OnComplete(() =>
        {
            transform.gameObject.SetActive(false);
        });
    }

    public void showScale(Vector3 pos,Vector3 startScale,Vector3 toScale,float tweenTime,int loopCount = -1)
    {
        transform.DOKill();
        transform.position = pos;
        transform.localScale = startScale;
        transform.DOScale(toScale, tweenTime).SetLoops(loopCount,LoopType.Yoyo).OnComplete(() =>
        {
            transform.gameObject.SetActive(false);
        });
    }
}
