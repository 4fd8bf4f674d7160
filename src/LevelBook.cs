/*
 * Shows a Spine book that opens on the previous level's story page and turns to the current one.
 * ShowBook instantiates the prefab and starts loading two page images from streaming assets into
 * the two atlas materials. When both loads report back, the page attachments are rebuilt. Start
 * holds the animation at time scale 0 until the appear effect ends, lets it play once, then
 * freezes it and moves the second page into the first slot before raising OnBookShow. The event
 * system stays disabled from Start until OnClickClose, whose disappear effect ends in
 * OnBookClosed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.EventSystems;

public class LevelBook : SoundView
{
    public event Action OnBookShow;
    public event Action OnBookClosed;
    public AtlasAsset story1AtlasAsset;
    public AtlasAsset story2AtlasAsset;
    public SkeletonAnimation skeletonAnimation;
    private int m_loadedTextureCount;
    private int m_toloadCount;

    private ViewEffect m_viewEffect;
    private EventSystem m_eventSystem;

    public static LevelBook ShowBook(Transform parent, int levelId)
    {
        var go = Instantiate<GameObject>(Resources.Load<GameObject>("book"));
        go.transform.SetParent(parent, false);

        var levelBook = go.transform.GetComponent<LevelBook>();
        // Called before this object's Start runs, so texture loading begins before the animation
        // is set up.
        levelBook.showStory(levelId);
        return levelBook;
    }

    void Start()
    {
        skeletonAnimation.state.Complete += (TrackEntry trackEntry) =>
        {
            // Complete fires at the end of each loop of the looping animation. Freezing here stops
            // it after the first pass.
            skeletonAnimation.state.TimeScale = 0;
            setLastAnimation();

            if (OnBookShow != null)
            {
                OnBookShow();
            }
        };

        skeletonAnimation.state.SetAnimation(0, "animation", true);
        // Held at the first frame until openBook resumes it after the appear effect.
        skeletonAnimation.state.TimeScale = 0;

        m_viewEffect = transform.GetComponent<ViewEffect>();
        m_viewEffect.delayShow(0.1f);
        m_viewEffect.OnShowEnd += () =>
        {
            openBook();
        };

        m_viewEffect.OnDisAppearEnd += () =>
        {
            OnClosed();
        };

        playOpenSound();
        m_eventSystem = EventSystem.current;
        // All UI input through this event system is blocked while the book is open. OnClickClose
        // turns it back on.
        m_eventSystem.enabled = false;
    }

    /// <summary>
    /// 显示故事
    /// </summary>
    /// <param name="index">和关卡ID一一对应</param>
    public void showStory(int index)
    {
        //story_1:当前故事  story_2:下一个故事
        setAnimation(index);
    }

    public void OnClickClose()
    {
        m_eventSystem.enabled = true;
        playCloseSound();
        m_viewEffect.disAppear();
    }

    private void OnClosed()
    {
        if (OnBookClosed != null)
            OnBookClosed();
    }

    private void openBook()
    {
        skeletonAnimation.state.TimeScale = 1;
    }

    private void setAnimation(int index)
    {
        // Example: level 3 loads level2.png as the current page and level3.png as the next one.
        string text1Url = "Levels/level" + (index - 1) + ".png";
        string text2Url = "Levels/level" + index + ".png";
        m_loadedTextureCount = 0;
        m_toloadCount = 0;

        StartCoroutine(loadTexture(story1AtlasAsset.materials[0], text1Url, "story_1", onTextureLoad));
        // Counted after each load starts. Each coroutine first waits on its request, so neither
        // callback can run before both loads are counted.
        m_toloadCount++;
        StartCoroutine(loadTexture(story2AtlasAsset.materials[0], text2Url, "story_2", onTextureLoad));
        m_toloadCount++;
    }

    private void onTextureLoad()
    {
        m_loadedTextureCount++;

        // Attachments are rebuilt only once both textures are in place.
        if (m_loadedTextureCount == m_toloadCount)
        {
            doSetAnimation();
        }
    }

    private void doSetAnimation()
    {
        SpineUtil.changeAttachment(skeletonAnimation.skeleton, "story_1", "story_1", story1AtlasAsset, "story_1");
        SpineUtil.changeAttachment(skeletonAnimation.skeleton, "story_2", "story_2", story2AtlasAsset, "story_2");
    }

    private void setLastAnimation()
    {
        Texture texture2 = story2AtlasAsset.materials[0].mainTexture;
        // Renamed to the first slot's name and set as that slot's texture, so the first slot now
        // shows the next story.
        texture2.name = "story_1";
        story1AtlasAsset.materials[0].SetTexture("_MainTex", texture2);
        SpineUtil.changeAttachment(skeletonAnimation.skeleton, "story_1", "story_1", story1AtlasAsset, "story_1");
    }

    IEnumerator loadTexture(Material material, string url, string textureName, Action callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            Texture2D texture2d = www.textureNonReadable;
            texture2d.name = textureName;
            material.SetTexture("_MainTex", texture2d);
        }
        // The callback runs whether or not a texture was set, so a failed load still counts toward
        // the pair.
        if (callBack != null)
        {
            callBack();
        }
        www.Dispose();
    }
}
