/*
 * Switches attachments on the character's Spine skeleton to show eye, lip, eyeshadow and eyelash
 * styles. Each setter builds an attachment name from a prefix and index and sets it on a fixed
 * slot, one slot per side. reset sets every slot back to index 0 and the first lip, and Start
 * calls it once after finding the SkeletonAnimation.
 */
using UnityEngine;
using Spine.Unity;

public class MakeupNpc : MonoBehaviour {

    private SkeletonAnimation m_skeletonAnimation;

    // Use this for initialization
    void Start () {
        // This must run before any setter; a setter called before Start would dereference a null
        // m_skeletonAnimation.
        m_skeletonAnimation = GetComponent<SkeletonAnimation>();
        reset();
    }

    public void reset()
    {
        setLeftEye(0);
        setRightEye(0);

        changeLip(false);

        setLeftEyeShadow(0);
        setRightEyeShadow(0);

        setLeftEyeLash(0);
        setRightEyeLash(0);
    }

    public void setLeftEye(int index)
    {
        string newAttachment = "lensiz_" + index;
        // Example: index 3 puts attachment lensiz_3 into slot lensiz_2; the slot ending in 2 is
        // the left side and the one ending in 1 is the right.
        m_skeletonAnimation.skeleton.SetAttachment("lensiz_2", newAttachment);
    }

    public void setRightEye(int index)
    {
        string newAttachment = "lensiz_" + index;
        m_skeletonAnimation.skeleton.SetAttachment("lensiz_1", newAttachment);
    }

    public void changeLip(bool isRed)
    {
        string newAttachment = isRed ? "girl_lip_2" : "girl_lip_1";
        m_skeletonAnimation.skeleton.SetAttachment("girl_lip", newAttachment);
    }

    public void setLeftEyeShadow(int index)
    {
        string newAttachment = "eyeshadow_" + index;
        m_skeletonAnimation.skeleton.SetAttachment("eyeshadow_2", newAttachment);
    }

    public void setRightEyeShadow(int index)
    {
        string newAttachment = "eyeshadow_" + index;
        m_skeletonAnimation.skeleton.SetAttachment("eyeshadow_1", newAttachment);
    }

    public void setLeftEyeLash(int index)
    {
        string newAttachment = "eyelash_" + index;
        m_skeletonAnimation.skeleton.SetAttachment("eyelash_2", newAttachment);
    }

    public void setRightEyeLash(int index)
    {
        string newAttachment = "eyelash_" + index;
        m_skeletonAnimation.skeleton.SetAttachment("eyelash_1", newAttachment);
    }
}
