using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pop-in effect: the target waits at scale zero and grows back to its designed scale on show; it
/// shrinks to zero again on disAppear. Its owner shows it (the shops do, half a second after they
/// open), so it never shows by itself.
/// </summary>
public class ScaleEffect : Effect
{
    private const float tweenTime = 0.3f;

    private Vector3 m_originalScale;

    /// <summary>
    /// The designed scale is taken in Awake, before anything can call show.
    /// </summary>
    void Awake()
    {
        if (effectTarget == null)
        {
            effectTarget = transform;
        }
        m_originalScale = effectTarget.localScale;
        effectTarget.localScale = Vector3.zero;
    }

    /// <summary>
    /// Grows from the current scale, so calling it again while shown changes nothing.
    /// </summary>
    public override void show()
    {
        effectTarget.DOKill();
        effectTarget.DOScale(m_originalScale, tweenTime).SetEase(Ease.OutBack).OnComplete(() =>
        {
            showEnd();
        });
    }

    public override void disAppear()
    {
        effectTarget.DOKill();
        effectTarget.DOScale(Vector3.zero, tweenTime).SetEase(Ease.InBack).OnComplete(() =>
        {
            disAppearEnd();
        });
    }
}
