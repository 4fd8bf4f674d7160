/*
 * Starts the base page manager's preload right after the base Start setup.
 */
using UnityEngine;

public class LevelManager : BasePageManager
{
    public UIController uiController;

    protected override void Start()
    {
        base.Start();
        StartPreLoad();
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }
}
