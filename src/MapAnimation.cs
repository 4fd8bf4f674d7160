/*
 * Loops a Spine skeleton's default animation and, on a mouse press, plays the click animation once
 * before going back to the default.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class MapAnimation : MonoBehaviour {
    public bool clickEnable = true;

    public string defaultAnimation = "default";
    public string clickAnimation = "click";

    private bool isClick = false;

    private SkeletonAnimation skeletonAnimation;

    // Use this for initialization
    void Start () {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        // Complete also fires at the end of each default loop, so both branches restart the
        // default. Only the end of the click animation clears isClick and allows the next click.
        skeletonAnimation.state.Complete += delegate(TrackEntry trackEntry) {
            if(trackEntry.Animation.name.Equals(this.clickAnimation)){
                playAnimation(this.defaultAnimation, true);
                isClick = false;
            }else{
                playAnimation(this.defaultAnimation, true);
            }
        };

        playAnimation(defaultAnimation, true);
    }

    void OnMouseDown(){
        if(clickEnable && !isClick){
            isClick = true;
            playAnimation(clickAnimation, false);
        }
    }

    private void playAnimation(string animationName,bool loop){
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, animationName, loop);
    }

}
