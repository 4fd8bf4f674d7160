// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager (scenes are what Host.AddScene registered).
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        // The load happens at the start of the next frame: scene objects not kept by DontDestroyOnLoad are
        // destroyed, then the build action registered with Host.AddScene runs.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Host.RequestScene(sceneName);
        }
    }
}
