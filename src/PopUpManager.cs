using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Registry of the modal pop-ups that are open. Pop-ups add themselves when they open and remove
/// themselves in OnDestroy, so a page can tell whether any is still open. A plain object rather
/// than a scene component, so it is still there while pop-ups are destroyed on a scene change.
/// </summary>
public class PopUpManager
{
    private static PopUpManager m_instance = null;
    public static PopUpManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PopUpManager();
            }
            return m_instance;
        }
    }

    public event Action<Transform> OnAdded;
    public event Action<Transform> OnRemoved;

    private List<Transform> m_views = new List<Transform>();

    private PopUpManager()
    {
    }

    public void addView(Transform view)
    {
        if (view == null || m_views.Contains(view))
            return;

        m_views.Add(view);
        if (OnAdded != null)
        {
            OnAdded(view);
        }
    }

    /// <summary>
    /// A view that is not registered (never added, or already removed) is ignored.
    /// </summary>
    public void removeView(Transform view)
    {
        if (!m_views.Remove(view))
            return;

        if (OnRemoved != null)
        {
            OnRemoved(view);
        }
    }

    /// <summary>
    /// Closes every open pop-up: each is unregistered, reported through OnRemoved and destroyed.
    /// </summary>
    public void removeAll()
    {
        Transform[] views = m_views.ToArray();
        m_views.Clear();
        foreach (Transform view in views)
        {
            if (OnRemoved != null)
            {
                OnRemoved(view);
            }
            if (view != null)
            {
                GameObject.Destroy(view.gameObject);
            }
        }
    }

    /// <summary>
    /// Views destroyed without removing themselves no longer count.
    /// </summary>
    public int getViewCount()
    {
        m_views.RemoveAll(view => view == null);
        return m_views.Count;
    }
}
