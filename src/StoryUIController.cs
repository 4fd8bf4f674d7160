/*
 * Story scene: starts the background music and moves to the map page when the story ends.
 */
using UnityEngine;
using NativeLib;
using Spine.Unity;

public class StoryUIController : MonoBehaviour {

    public AudioClip bgMusic;

    public StoryAnimation storyAnimation;

    private bool m_changeScene = false;

	// Use this for initialization
	void Start () {
        AudioManager.Instance.PlayBgMusic(bgMusic);
        storyAnimation.OnPlayEnd += new System.Action(OnPlayEnd);
	}

    void OnPlayEnd(){
        gotoMap();
    }
    
    private void gotoMap()
    {
        // A second end signal must not start another scene change.
        if (m_changeScene)
        {
            return;
        }

        m_changeScene = true;
        MySceneManager.Instance.replaceSceneNoAds("MapPage", true, 1f);
    }
}
