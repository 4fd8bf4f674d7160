/*
 * Plays Spine jump animations on request and counts the jumps that finish. jump does nothing until
 * jumpEnable has been set true. It replaces track 0 with the named non-looping animation. When any
 * non-standby animation completes, the Complete handler sends the character back to the looping
 * standby, increments jumpCount and raises OnJumpEnd for listeners such as TrainingJumpUI.
 */
using UnityEngine;
using Spine.Unity;
using System;
using Spine;

public class JumpCharacter : MonoBehaviour {

    public const string StandbyAnimationName = "Standby";
    public const string JumpAnimationName1 = "jump1";
    public const string JumpAnimationName2 = "jump2";
    public const string JumpAnimationName3 = "jump3";

    private bool m_jumpEnable;
    private int m_jumpCount;

    public bool jumpEnable {
        set {
            m_jumpEnable = value;
        }
    }

    public int jumpCount {
        get {
            return m_jumpCount;
        }
    }

    public event Action OnJumpEnd;

    private SkeletonAnimation m_skeletonAnimation;

    // Use this for initialization
    void Start () {
        m_skeletonAnimation = GetComponent<SkeletonAnimation>();
        // Standby loops and also raises Complete, so it is filtered out here; only finished jump
        // animations are counted.
        m_skeletonAnimation.state.Complete += trackEntry => {
            if (!trackEntry.Animation.Name.Equals(StandbyAnimationName)) {
                characterStandby();
                addCount();
            }
        };
    }

    void addCount() {
        m_jumpCount++;

        if (OnJumpEnd != null) {
            OnJumpEnd();
        }
    }

    public void jump(string actionName) {
        if (!m_jumpEnable) {
            return;
        }

        characterJump(actionName);
    }

    /// <summary>
    /// Returning to standby this way does not raise the Complete handler's count, so a stopped jump
    /// is not counted.
    /// </summary>
    public void stopJump() {
        characterStandby();
    }

    private void characterJump(string actionName) {
        // Resetting the pose and clearing the tracks first starts the new animation from the setup
        // pose, with no earlier track still applied.
        m_skeletonAnimation.skeleton.SetToSetupPose();
        m_skeletonAnimation.state.ClearTracks();
        m_skeletonAnimation.state.SetAnimation(0, actionName, false);
    }

    private void characterStandby() {
        m_skeletonAnimation.skeleton.SetToSetupPose();
        m_skeletonAnimation.state.ClearTracks();
        m_skeletonAnimation.state.SetAnimation(0, StandbyAnimationName, true);
    }
}
