/*
 * Keeps a single AdapterScreen that survives scene loads: the Instance getter builds a host
 * GameObject when none is registered, Awake registers the first copy, and any later copy destroys
 * its own GameObject.
 */
using UnityEngine;

public class AdapterScreen : MonoBehaviour
{
    private static AdapterScreen m_instance = null;
    public static AdapterScreen Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("[AdapterScreen]");
                return go.AddComponent<AdapterScreen>();
            }
            else
            {
                return m_instance;
            }
        }
    }

    public static bool IsInited()
    {
        return m_instance != null;
    }

    void Awake()
    {
        if (m_instance)
        {
            Destroy(this.gameObject);
            return;
        }

        m_instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
}
