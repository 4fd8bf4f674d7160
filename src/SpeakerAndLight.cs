/*
 * In Start, picks a looping Spine animation from animationType, either "light" or "SoundBox", and
 * plays it on track 0. When the type is None it deactivates its own GameObject, so nothing plays.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class SpeakerAndLight : MonoBehaviour
{

    public AnimationType animationType;

	void Start()
    {
        if (animationType == AnimationType.None) {
            gameObject.SetActive(false);
            return;
        }

        string animationName = string.Empty;
        switch (animationType) {
            case AnimationType.Light:
                animationName = "light";
                break;
            case AnimationType.Speaker:
                animationName = "SoundBox";
                break;
        }

        var sa = GetComponent<SkeletonAnimation>();
        // The animation loops on track 0 for as long as the object lives; nothing here ever stops
        // it.
        sa.state.SetAnimation(0, animationName, true);
    }

    public enum AnimationType {
        None,
        Speaker,
        Light
    }

}
