using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the page controllers that hide parts of their UI while a screenshot is taken. Enabled
/// instances are told before the capture (beforeScreenShot) and after it (afterScreenShot).
/// </summary>
public class ScreenShotUI : MonoBehaviour
{
    private static List<ScreenShotUI> m_instances = new List<ScreenShotUI>();

    private List<GameObject> m_hiddenObjects = new List<GameObject>();

    protected virtual void OnEnable()
    {
        if (!m_instances.Contains(this))
        {
            m_instances.Add(this);
        }
    }

    protected virtual void OnDisable()
    {
        m_instances.Remove(this);
    }

    public static void SendScreenShotBeforeEvent()
    {
        foreach (ScreenShotUI ui in m_instances.ToArray())
        {
            ui.beforeScreenShot();
        }
    }

    public static void SendScreenShotAfterEvent()
    {
        foreach (ScreenShotUI ui in m_instances.ToArray())
        {
            ui.afterScreenShot();
        }
    }

    /// <summary>
    /// Pages override this to hide their objects with hideObjects; the base hides nothing.
    /// </summary>
    public virtual void beforeScreenShot()
    {
    }

    /// <summary>
    /// Shows again whatever beforeScreenShot hid.
    /// </summary>
    public virtual void afterScreenShot()
    {
        showObjects();
    }

    /// <summary>
    /// Hides the active objects found at these absolute paths (such as "/Canvas/public_btn_list")
    /// and remembers them for showObjects. Paths with no active object are skipped.
    /// </summary>
    protected void hideObjects(string[] paths)
    {
        foreach (string path in paths)
        {
            GameObject obj = GameObject.Find(path);
            if (obj != null && obj.activeSelf)
            {
                obj.SetActive(false);
                m_hiddenObjects.Add(obj);
            }
        }
    }

    /// <summary>
    /// Shows again what hideObjects hid.
    /// </summary>
    protected void showObjects()
    {
        foreach (GameObject obj in m_hiddenObjects)
        {
            if (obj != null)
            {
                obj.SetActive(true);
            }
        }
        m_hiddenObjects.Clear();
    }
}
