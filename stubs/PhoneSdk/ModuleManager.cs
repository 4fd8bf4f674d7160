// Stand-in for the phone SDK's analytics: screen (module) entry events, printed.
using UnityEngine;

public class ModuleManager
{
    private static ModuleManager s_instance;

    static ModuleManager()
    {
        Host.Resetting += () =>
        {
            if (s_instance != null)
            {
                s_instance.LastModule = null;
                s_instance.LastShowCBCP = false;
            }
        };
    }

    public static ModuleManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ModuleManager();
            }
            return s_instance;
        }
    }

    /// <summary>The last screen name reported (null after Host.Reset()).</summary>
    public string LastModule { get; private set; }

    /// <summary>The isShowCBCP flag of the last report.</summary>
    public bool LastShowCBCP { get; private set; }

    public void EnterModule(string moduleName, bool isShowCBCP)
    {
        LastModule = moduleName;
        LastShowCBCP = isShowCBCP;
        Debug.Log("[Analytics] enter module " + moduleName + " (showCBCP " + isShowCBCP + ")");
    }
}
