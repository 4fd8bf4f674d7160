/*
 * Plays a picture story as a Spine page-turn animation. Its story_1 and story_2 attachments show
 * the current and next page textures from streaming assets. The looping animation is held at
 * TimeScale 0; playStroy runs one turn, and Complete freezes it again and shows the next page.
 * OnStoryEnd turns the page or ends the story once the narration time has passed. A tap does the
 * same sooner, once the page's textures are in place.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using System;
using UnityEngine.UI;
using Spine;
using NativeLib;
using UnityEngine.EventSystems;

public class StoryAnimation : MonoBehaviour
{
    public AtlasAsset story1AtlasAsset;
    public AtlasAsset story2AtlasAsset;
    public GameObject nextStoryBtn;

    public int storyCount = 5;

    private SkeletonAnimation m_skeletonAnimation;

    private int m_loadedTextureCount = 0;
    private int m_toloadCount = 0;

    private int m_storyIndex = 0;

    /// <summary>
    /// True only while the current page is ready for a tap; each tap clears it.
    /// </summary>
    private bool m_playEnbale = false;

    private string m_storySoundId = string.Empty;

    private Coroutine m_storyCoroutine;

    /// <summary>
    /// Both tables are read at page minus 1, so they need at least storyCount entries.
    /// </summary>
    private static string[] StorySoundPaths = {
        "Story/hannah03",
        "Story/hannah04",
        "Story/hannah05",
        "Story/hannah06",
        "Story/hannah07",
    };

    private static float[] StorySoundTimes ={
        5f,
        12f,
        9f,
        8f,
        5f,
    };

    // Use this for initialization
    void Start()
    {
        EventTriggerListener btnListener = EventTriggerListener.Get(nextStoryBtn);
        btnListener.OnDown += (GameObject go, PointerEventData eventData) =>
        {
            clickNextStory();
        };
        btnListener.ClickSound = string.Empty;

        m_skeletonAnimation = GetComponent<SkeletonAnimation>();
        m_skeletonAnimation.state.Complete += delegate(TrackEntry trackEntry)
        {
            m_skeletonAnimation.state.TimeScale = 0;

            // Each finished turn moves on one page; showStory ignores numbers past storyCount.
            showStory(m_storyIndex + 1);
        };

        m_skeletonAnimation.state.SetAnimation(0, "animation", true);
        m_skeletonAnimation.state.TimeScale = 0;

        showStory(1);
    }

    private void clickNextStory(){
        if (!m_playEnbale)
        {
            return;
        }

        m_playEnbale = false;

        // The current page's narration is cut off when the reader turns early.
        if (!m_storySoundId.Equals(string.Empty))
        {
            AudioManager.Instance.StopMusicByGUID(m_storySoundId);
            m_storySoundId = string.Empty;
        }

        if (m_storyCoroutine != null)
        {
            // Stops the automatic turn or end, so the page does not turn or end twice.
            StopCoroutine(m_storyCoroutine);
            m_storyCoroutine = null;
        }

        // A tap on the last page ends the story instead of turning the page.
        if (m_storyIndex == storyCount)
        {
            if (OnPlayEnd != null)
            {
                OnPlayEnd();
            }
        }
        else
        {
            playStroy();

        }
    }
    
    private void playStroy(){
		AudioManager.Instance.PlaySoundEffect("Story/book");
        m_skeletonAnimation.state.TimeScale = 1;
    }

    private void showStory(int index)
    {
        if (m_storyIndex == index || index > storyCount)
        {
            return;
        }

        m_storyIndex = index;

        // Pages before the last load their textures. The last page reuses the texture that was
        // loaded as its next page.
        if (index < storyCount)
        {
            setAnimation(index);
        }
        else
        {
            setLastAnimation();
        }

        m_storySoundId = AudioManager.Instance.PlayMusic(StorySoundPaths[index - 1], 1f, false, false);

        m_storyCoroutine = StartCoroutine(OnStoryEnd(index));
    }

    IEnumerator OnStoryEnd(int index){
        // The page turns half a second after its narration length, so page 2 waits 12.5 s.
        yield return new WaitForSeconds(StorySoundTimes[index - 1] + 0.5f);

        if(index == storyCount){
            // The end has come, so a later tap does not end the story again.
            m_playEnbale = false;
            if (OnPlayEnd != null)
            {
                OnPlayEnd();
            }
        }else{
			playStroy();
        }
    }

    private void setAnimation(int index)
    {
        string material1Url = "Story/story" + index + ".png";
        string material2Url = "Story/story" + (index + 1) + ".png";

        // Per-page load counters that onTextureLoad compares.
        m_loadedTextureCount = 0;
        m_toloadCount = 0;

        // Slot 1's old texture is destroyed before it is replaced.
        if (story1AtlasAsset.materials[0].mainTexture != null)
        {
            UnityEngine.Object.DestroyImmediate(story1AtlasAsset.materials[0].mainTexture, false);
        }

        Texture mainTexture = story2AtlasAsset.materials[0].mainTexture;
        // The previous page's next-page texture becomes this page's current one, so only
        // story{index+1}.png is loaded. Otherwise both load; page 1, for example, loads story1.png
        // and story2.png.
        if (mainTexture != null)
        {
            mainTexture.name = "story_1";
            story1AtlasAsset.materials[0].SetTexture("_MainTex", mainTexture);
        }
        else
        {
            StartCoroutine(loadTexture(story1AtlasAsset.materials[0], material1Url, "story_1", onTextureLoad));
            m_toloadCount++;
        }

        StartCoroutine(loadTexture(story2AtlasAsset.materials[0], material2Url, "story_2", onTextureLoad));
        m_toloadCount++;
    }

    private void setLastAnimation()
    {
        Texture mainTexture = story2AtlasAsset.materials[0].mainTexture;

        mainTexture.name = "story_1";
        story1AtlasAsset.materials[0].SetTexture("_MainTex", mainTexture);
        SpineUtil.changeAttachment(m_skeletonAnimation.skeleton, "story_1", "story_1", story1AtlasAsset, "story_1");

        // The last page needs no load, so taps are allowed straight away.
        m_playEnbale = true;
    }

    private void onTextureLoad()
    {
        m_loadedTextureCount++;

        // Attachments are swapped, and taps allowed, only when the page's last pending load
        // reports in.
        if (m_loadedTextureCount == m_toloadCount)
        {
            doSetAnimation();
            
            m_playEnbale = true;
        }
    }

    private void doSetAnimation()
    {
        SpineUtil.changeAttachment(m_skeletonAnimation.skeleton, "story_1", "story_1", story1AtlasAsset, "story_1");
        SpineUtil.changeAttachment(m_skeletonAnimation.skeleton, "story_2", "story_2", story2AtlasAsset, "story_2");
    }


    /// <summary>
    /// 加载资源
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator loadTexture(Material material, String url, String textureName, Action callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            // The texture is named after the attachment it feeds.
            Texture2D temp = www.textureNonReadable;
            temp.name = textureName;
            material.SetTexture("_MainTex", temp);
        }

        // The callback runs whether or not a texture was set, so every started load is counted.
        if (callBack != null)
        {
            callBack();
        }

        www.Dispose();
    }

    public event System.Action OnPlayEnd;
}
