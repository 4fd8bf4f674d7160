/*
 * Plays the story book page by page and checks the narration clip of each page, the page timings,
 * early turns by tap and the single load of the map at the end. BuildStory wires a skeleton, two
 * atlases, a next-page button and the UI controller onto one inactive object before activating it,
 * and registers MapPage so that each load is counted. Narrating and PageOn read the audio sources
 * and the skeleton to see which page is showing.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class StoryTests : GameTest
{
    /// <summary>
    /// Counts MapPage loads through the scene hook added in BuildStory.
    /// </summary>
    int m_mapLoads;

    /// <summary>The story page: the book skeleton with its two atlases, the tap area and the page controller.</summary>
    StoryAnimation BuildStory()
    {
        AddLoader();
        Host.AddScene("MapPage", () => m_mapLoads++);
        var book = new GameObject("book");
        book.SetActive(false);
        book.AddComponent<SkeletonAnimation>();
        var story = book.AddComponent<StoryAnimation>();
        story.story1AtlasAsset = new AtlasAsset { materials = new[] { new Material((Shader)null) } };
        story.story2AtlasAsset = new AtlasAsset { materials = new[] { new Material((Shader)null) } };
        story.nextStoryBtn = new GameObject("nextStoryBtn");
        var ui = book.AddComponent<StoryUIController>();
        ui.storyAnimation = story;
        ui.bgMusic = Resources.Load<AudioClip>("Sounds/story");
        // Activating only after every field is set lets the components' Awake and OnEnable see
        // them.
        book.SetActive(true);
        return story;
    }

    static bool Narrating(string clip)
    {
        return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip);
    }

    static string PageOn(StoryAnimation story, string slot)
    {
        // Follows the slot's region attachment to its atlas page and returns the name of that page
        // material's texture.
        var region = (Spine.AtlasRegion)((Spine.RegionAttachment)story.GetComponent<SkeletonAnimation>().skeleton.FindSlot(slot).Attachment).RendererObject;
        return ((Material)region.page.rendererObject).mainTexture.name;
    }

    [Fact]
    public void PagesTurnWithTheirNarrationAndTheEndOpensTheMap()
    {
        var story = BuildStory();
        Host.Run(0.1f);
        Assert.True(Narrating("hannah03"));
        Assert.Equal("story_2", PageOn(story, "story_2"));
        RunUntil(() => Narrating("hannah04"));
        // Page 4's narration starts about 6.5 s in, and page 7's about 40 s in.
        Assert.InRange(Time.time, 6.4f, 6.6f);
        RunUntil(() => Narrating("hannah07"), 60f);
        Assert.InRange(Time.time, 39.9f, 40.1f);
        int ends = 0;
        story.OnPlayEnd += () => ends++;
        Host.Run(6f);
        Host.Click(story.nextStoryBtn);
        RunUntil(() => Host.SceneName == "MapPage");
        Assert.Equal(1, ends);
        // The end tap about 10 s after page 7 began fires OnPlayEnd once and loads the map near 50
        // s.
        Assert.InRange(Time.time, 49.9f, 50.2f);
    }

    [Fact]
    public void TapTurnsThePageEarlyAndStopsItsTimer()
    {
        var story = BuildStory();
        Host.Run(1f);
        Host.Click(story.nextStoryBtn);
        RunUntil(() => Narrating("hannah04"));
        // A tap at 1 s brings page 4 at about 2.4 s instead of 6.5 s. Page 5 then follows on its
        // own timer about 13.5 s later.
        Assert.InRange(Time.time, 2.3f, 2.5f);
        RunUntil(() => Narrating("hannah05"));
        Assert.InRange(Time.time, 15.8f, 16f);
    }

    [Fact]
    public void TapOnTheLastPageAsItsTimerEndsLoadsTheMapOnce()
    {
        var story = BuildStory();
        int ends = 0;
        story.OnPlayEnd += () => ends++;
        // Each page from 3 to 7 is tapped as soon as its narration starts. Page 7 first waits 5 s
        // so the tap lands as its own timer ends, and the map must still load only once.
        for (int page = 3; page <= 7; page++)
        {
            RunUntil(() => Narrating("hannah0" + page));
            if (page == 7) Host.Run(5f);
            Host.Click(story.nextStoryBtn);
        }
        RunUntil(() => Host.SceneName == "MapPage");
        Host.Run(6f);
        Assert.Equal(1, m_mapLoads);
        Assert.Equal(1, ends);
        Assert.Equal(EventHelper.ScreenName_Map, ModuleManager.Instance.LastModule);
    }
}
