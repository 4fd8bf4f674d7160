/*
 * Runs the launch page once and checks what start-up leaves behind: saves loaded and the first run
 * recorded, background music playing, and a switch to HomePage after at least four seconds without
 * a tips screen.
 */
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LaunchLoadsSavesMarksFirstRunPlaysMusicAndOpensHome()
    {
        AddLoader();
        var launch = new GameObject("LanchPage");
        // The clip is assigned while the object is inactive, so start-up already sees it when
        // activated.
        launch.SetActive(false);
        var controller = launch.AddComponent<LanchPageViewController>();
        controller.bgMusic = Resources.Load<AudioClip>("Sounds/bg");
        launch.SetActive(true);

        Host.Step();
        Assert.False(GameData.Instance.isFirstRun());
        Assert.True(GameData.Instance.FirstRunApp);
        Assert.Contains(Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>(), s => s.isPlaying && s.clip == controller.bgMusic);

        RunUntil(() =>
        {
            var loader = Object.FindObjectOfType<SceneLoading2>();
            Assert.False(loader != null && loader.group.alpha > 0, "no tips on launch");
            return Host.SceneName == "HomePage" && loader == null;
        });
        Assert.True(Time.time >= 4f);
        Assert.Equal(EventHelper.ScreenName_Home, ModuleManager.Instance.LastModule);
    }
}
