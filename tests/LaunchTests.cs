using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LaunchLoadsSavesMarksFirstRunPlaysMusicAndOpensHome()
    {
        AddLoader();
        var launch = new GameObject("LanchPage");
        launch.SetActive(false);
        var controller = launch.AddComponent<LanchPageViewController>();
        controller.bgMusic = Resources.Load<AudioClip>("Sounds/bg");
        launch.SetActive(true);

        Host.Step();
        Assert.False(GameData.Instance.isFirstRun());
        Assert.True(GameData.Instance.FirstRunApp);
        Assert.Contains(Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>(), s => s.isPlaying && s.clip == controller.bgMusic);

        RunUntil(() => Host.SceneName == "HomePage" && Object.FindObjectOfType<SceneLoading2>() == null);
        Assert.True(Time.time >= 4f);
        Assert.Equal(EventHelper.ScreenName_Home, ModuleManager.Instance.LastModule);
    }
}
