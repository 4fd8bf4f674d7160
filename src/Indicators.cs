/*
 * Creates tooltip indicators as children of this object and removes them by name or all at once.
 * It is reachable through a static Instance set in Awake and cleared in OnDestroy.
 */
using System;
using UnityEngine;

public class Indicators : MonoBehaviour
{
    public ToolTips tipsPrefab;
	public static Indicators Instance = null;


	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// Show indicator.
	/// </summary>
	/// <param name="pos">太阳放置位置</param>
	/// <param name="name">Name.</param>
	public void showIndicator(Vector3 pos, String name, ToolTips.Direction dire = ToolTips.Direction.DOWN, ToolTips prefab = null)
	{
		ToolTips tip = null;
		// A prefab passed by the caller wins over tipsPrefab. With neither set, nothing is shown.
		if (prefab != null)
		{
			tip = prefab;
		}
		else if (tipsPrefab != null)
		{
			tip = tipsPrefab;
		}
		if (tip == null) return;
		ToolTips tempTips = ToolTips.Instantiate(tip);
		tempTips.transform.SetParent(transform, false);
		// DOWN uses the overload that takes no direction.
		if (dire == ToolTips.Direction.DOWN)
		{
			tempTips.showIndicator(pos, name);
		}
		else {
			tempTips.showIndicator(pos, dire, name);
		}
	}

	public void removeIndicators()
	{
		// Destroy takes effect at the end of the frame, so childCount stays the same while this
		// loop runs and every child is reached.
		for (int i = 0; i < transform.childCount; ++i)
		{
			GameObject item = transform.GetChild(i).gameObject;
			GameObject.Destroy(item);
		}
	}

	public void removeIndicator(string indicatorName)
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			GameObject item = transform.GetChild(i).gameObject;
			// Only the first child whose name matches is removed.
			if (item.name.Equals(indicatorName))
			{
				GameObject.Destroy(item);
				break;
			}
		}
    }

}
