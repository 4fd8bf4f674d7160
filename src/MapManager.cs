/*
 * Map page manager that starts preloading right after the base page setup.
 */
using UnityEngine;

public class MapManager : BasePageManager {

	// Use this for initialization
	protected override void Start () {
        base.Start();
        StartPreLoad();
	}

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }
}
