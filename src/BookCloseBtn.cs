using UnityEngine;
using DG.Tweening;

/// <summary>
/// Plays a squash-and-stretch bounce on click and then asks levelBook to close. X and Y scale in
/// opposite phase, and the X sequence carries the completion callback; it lasts 0.65 s because of
/// its final 0.3 s hold at full size.
/// </summary>
public class BookCloseBtn : MonoBehaviour {

    public LevelBook levelBook;
    private bool m_clickEnable = true;
    private Vector3 m_originalScale = Vector3.zero;

	void Start () {
	}

    void OnMouseDown()
    {
        if (!m_clickEnable)
        {
            return;
        }
        // Never set back to true here, so each instance reacts only to its first click.
        m_clickEnable = false;
        // Vector3.zero marks the scale as not yet captured, so the base scale is read once, before
        // any tween distorts it.
        if (m_originalScale == Vector3.zero)
        {
            m_originalScale = this.transform.localScale;
        }

        Sequence closeSequence = DOTween.Sequence();
        closeSequence.Append(this.transform.DOScaleX(m_originalScale.x * 0.7f, 0.1f));
        closeSequence.Append(this.transform.DOScaleX(m_originalScale.x * 1.25f, 0.1f));
        closeSequence.Append(this.transform.DOScaleX(m_originalScale.x * 0.9f, 0.1f));
        closeSequence.Append(this.transform.DOScaleX(m_originalScale.x * 1.0f, 0.05f));
        closeSequence.Append(this.transform.DOScaleX(m_originalScale.x * 1.0f, 0.3f));
        closeSequence.Play().OnComplete(() =>
        {
            levelBook.OnClickClose();
        });

        Sequence closeSequence1 = DOTween.Sequence();
        closeSequence1.Append(this.transform.DOScaleY(m_originalScale.y * 1.25f, 0.1f));
        closeSequence1.Append(this.transform.DOScaleY(m_originalScale.y * 0.7f, 0.1f));
        closeSequence1.Append(this.transform.DOScaleY(m_originalScale.y * 1.1f, 0.1f));
        closeSequence1.Append(this.transform.DOScaleY(m_originalScale.y * 1.0f, 0.05f));
        closeSequence1.Play();
    }
}
