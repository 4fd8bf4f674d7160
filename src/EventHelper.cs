/*
 * Turns a scene name into a screen name and reports it through ModuleManager.EnterModule. It
 * passes true as the second argument for the home page and level scenes, and false for the story
 * and map pages.
 */
using UnityEngine;

public class EventHelper
{
    public static string[] LevelScreenNames = { "comb2.0_noncore_sports", 
                                                  "comb2.0_core_facial", 
                                                  "comb2.0_core_makeup", 
                                                  "comb2.0_core_hidden", 
                                                  "comb2.0_noncore_cheerleader" };
    public const string ScreenName_Home = "comb2.0_home"; // 首页
    public const string ScreenName_Story = "comb2.0_noncore_storypicture"; // 连环画
    public const string ScreenName_Map = "comb2.0_map"; // map

    public static void sendScreenEvent(string _eventName, bool isShowCBCP = false)
    {
        Debug.Log("ScreenEvent-------->" + _eventName);

        ModuleManager.Instance.EnterModule(_eventName, isShowCBCP);
    }

    public static void sendEventByScene(string _sceneName)
    {
        if (_sceneName.Equals("HomePage"))
        {
            sendScreenEvent(EventHelper.ScreenName_Home, true);
        }
        else if (_sceneName.Equals("StoryPage"))
        {
            sendScreenEvent(EventHelper.ScreenName_Story, false);
        }
        else if (_sceneName.Equals("MapPage"))
        {
            sendScreenEvent(EventHelper.ScreenName_Map, false);
        }
        else
        {
            // Level scenes pair by index: the scene at position i in MySceneManager.LevelScenes
            // uses LevelScreenNames[i], so a level scene past the fifth, or a name matching
            // nothing, sends no event.
            for (int i = 0; i < MySceneManager.LevelScenes.Length;i++)
            {
                if (_sceneName.Equals(MySceneManager.LevelScenes[i]) && i < LevelScreenNames.Length)
                {
                    sendScreenEvent(LevelScreenNames[i], true);
                    break;
                }
            }
        }
    }
}
