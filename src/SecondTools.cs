using UnityEngine;

/// <summary>
/// The secondary tool tray. It slides in and out like the main tray (popTools, hideTools) and
/// holds one set of tools at a time, loaded from a Resources prefab such as "secondTools/Glasses".
/// </summary>
public class SecondTools : ToolsPlate
{
    private Transform m_currentTools;

    /// <summary>
    /// Replaces the loaded tool set with the prefab at resourcePath and returns it. The old set is
    /// destroyed at once, so lookups in the tray right after this call find only the new one.
    /// </summary>
    public Transform loadSecondTools(string resourcePath)
    {
        if (m_currentTools != null)
        {
            DestroyImmediate(m_currentTools.gameObject);
            m_currentTools = null;
        }

        GameObject obj = Instantiate(Resources.Load<GameObject>(resourcePath));
        obj.transform.SetParent(transform, false);
        m_currentTools = obj.transform;
        return m_currentTools;
    }
}
