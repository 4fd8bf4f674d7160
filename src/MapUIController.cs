/*
 * Drives the level map: the level buttons, the character icon that walks between key points,
 * level-completion rewards, unlocking through the mini shop, and scene changes. Start takes
 * one-shot requests from GameData and from M_GO_LEVEL. Two seconds later, checkLevelComplete shows
 * any pending completion and may walk the character to a requested level. A level tap calls
 * selectLevel, the character walks, and OnCharacterMoveEnd loads the level scene. m_clickEnable
 * blocks taps during these sequences, and the component's enabled flag stops a second scene
 * change.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using NativeLib;
using DG.Tweening;

public class MapUIController : ScreenShotUI
{
    //active级别
    private static int M_GO_LEVEL = 0;

    public PublicBtnListController publicBtnListController;

    public Transform levelBtns;

    public Transform keyPointsTrans;

    public CharacterIcon characterIcon;
    
    private bool m_clickEnable = true;

    /// <summary>
    /// Level whose completion is shown after entering the map. While it is above 0, taps stay
    /// blocked until the card animation is over.
    /// </summary>
    private int m_toCompleteId = 0;

    private LevelInfo[] m_levelInfos;

    private int m_gotoLevelId = 0;

    /// <summary>
    /// Level the character is walking to; it is read when the walk ends.
    /// </summary>
    private LevelInfo m_slectLevelInfo = null;

    /// <summary>
    /// Set before each walk; decides whether arriving enters the level or opens the shop.
    /// </summary>
    private enum CharacterAction{
        None,
        GoLevel,
        UnlockLevel,
    }
    private CharacterAction m_characterAction = CharacterAction.None;

    /// <summary>
    /// Static, so the intro sound plays only on the first map visit while the app runs.
    /// </summary>
    private static bool FIRST_IN_MAP = true;

    public override void beforeScreenShot()
    {
        // These objects are hidden before a screen capture and shown again after it.
        string[] args = { "/Canvas/public_btn_list", "/GameLayer/MoreGameButton" };
        hideObjects(args);
    }

    public override void afterScreenShot()
    {
        showObjects();
    }

    /// <summary>
    /// Sets the level to walk to on the next map Start. Zero means none, and Start resets the value
    /// so the request is used only once.
    /// </summary>
    public static void GO_LEVEL(int level){
        MapUIController.M_GO_LEVEL = level;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Each of these subscriptions is removed in OnDisable with the same handler, so nothing
        // fires into a disabled map.
        Messenger.AddListener("event_unlock_levels",UnLockLevels);
        Messenger.AddListener("event_unlock_full",UnLockFull);
        Messenger.AddListener("event_replace_scene",onChangeScene);
        Messenger.AddListener("event_ui_disappear_effect", OnUIDisAppear);

        PopUpManager.Instance.OnAdded += OnViewAdded;
        PopUpManager.Instance.OnRemoved += OnViewRemoved;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener("event_unlock_levels",UnLockLevels);
        Messenger.RemoveListener("event_unlock_full",UnLockFull);
        Messenger.RemoveListener("event_replace_scene",onChangeScene);
        Messenger.RemoveListener("event_ui_disappear_effect", OnUIDisAppear);

        // Open popups are closed before the popup events are unhooked.
        PopUpManager.Instance.removeAll();
        PopUpManager.Instance.OnAdded -= OnViewAdded;
        PopUpManager.Instance.OnRemoved -= OnViewRemoved;
    }

    private void UnLockLevels(){
        foreach (LevelInfo info in m_levelInfos)
        {
            // Only the button's lock state and sprite change here; saved progress is not touched.
            if (info.Locked)
            {
                unlockLevel(info);
            }
        }
    }

    private void UnLockFull(){
        UnLockLevels();
    }

    private void onChangeScene(){
        AudioManager.Instance.StopAllMusic(true);
    }

	// Use this for initialization
	void Start () {
        // The completion request is cleared in GameData right away, so returning to the map does
        // not show it again.
        m_toCompleteId = GameData.Instance.ToCompleteId;
        GameData.Instance.ToCompleteId = 0;

        if (m_toCompleteId > 0)
        {
            m_clickEnable = false;
        }

        m_gotoLevelId = MapUIController.M_GO_LEVEL;
        MapUIController.M_GO_LEVEL = 0;

        publicBtnListController.OnQuit += new System.Action(quitPage);

        // Must be filled before initLevels, initCharacter and checkLevelComplete, which all read
        // it.
        m_levelInfos = levelBtns.GetComponentsInChildren<LevelInfo>();

        initBtnEvents();
        initLevels();

        initCharacter();

        if (FIRST_IN_MAP)
        {
            FIRST_IN_MAP = false;
            AudioManager.Instance.PlaySoundEffect("Map/magicintro");
        }

        // The buttons appear after 1 s, and the completion check runs after 2 s.
        Invoke("showUI", 1f);
        StartCoroutine(checkLevelComplete());
	}

    /// <summary>
    /// ButtonList
    /// </summary>
    void showUI()
    {
        UIButton.ShowUIButton();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
    }

    private void quitPage(){
        ConfirmPopUpController newView = ConfirmPopUpController.CreateAlert();
        newView.Show("Are you sure you want to return to the home page?", delegate(bool result)
            {
                if (result)
                {
                    goHome();
                }
            }
        );
    }

    /// <summary>
    /// Searches the buttons one by one by levelId and returns null when none matches.
    /// </summary>
    private LevelInfo getLevelInfo(int levelId){
        foreach (LevelInfo info in m_levelInfos)
        {
            if(info.levelId == levelId){
                return info;
            }
        }
        return null;
    }

    IEnumerator checkLevelComplete()
    {
        yield return new WaitForSeconds(2f);

        // After the first 2 s wait, the completion is saved and the photo card flies for 2 s. Taps
        // are allowed again when a second 2 s wait ends.
        if (m_toCompleteId > 0)
        {
            //设置完成
            GameData.Instance.completeLevel(m_toCompleteId,1);

            showCompleteLevel(m_toCompleteId);

            yield return new WaitForSeconds(2f);

            m_clickEnable = true;
        }

        if (m_gotoLevelId > 0)
        {
            // A requested unlocked level is entered after the walk; a locked one opens the shop on
            // arrival instead.
            LevelInfo info = getLevelInfo(m_gotoLevelId);
            if (!info.Locked)
            {
                selectLevel(info);
            }
            else
            {
                selectLevelUnlock(info);
            }
        }
    }

    void showCompleteLevel(int levelId)
    {
        LevelInfo levelInfo = getLevelInfo(levelId);
        Vector3 startPos = levelInfo.transform.position;
        // The card flies from the level button to the Photo button over 2 s, and the Photo button
        // shakes when it lands.
        Vector3 toPos = GameObject.Find("/Canvas/Photo").transform.position;

        PhotoCard photo = PhotoCard.createCard();

        photo.OnShowEnd += new System.Action(shakePhoto);
        photo.showCard(levelId, startPos, toPos,2f);
    }

    /// <summary>
    /// 摇晃照片
    /// </summary>
    private void shakePhoto()
    {
        Transform photo = GameObject.Find("/Canvas/Photo").transform;
        // Rotates to +10 and then -10 degrees, 0.08 s each, runs that twice (0.32 s), then snaps
        // back to no rotation.
        Sequence mySequence = DOTween.Sequence();
        Tweener t1 = photo.DORotate(new Vector3(0, 0f, 10f), 0.08f);
        Tweener t2 = photo.DORotate(new Vector3(0, 0f, -10f), 0.08f);
        mySequence.Append(t1);
        mySequence.Append(t2);

        mySequence.Play().SetLoops(2).OnComplete(() =>
        {
            photo.eulerAngles = Vector3.zero;
        }
        );
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    void initBtnEvents()
    {
        EventTriggerListener.Get(GameObject.Find("/Canvas/Photo")).OnDown += OnClickButton;
        EventTriggerListener.Get(GameObject.Find("/Canvas/Story")).OnDown += OnClickButton;
    }

    /// <summary>
    /// 点击按钮
    /// </summary>
    /// <param name="go"></param>
    /// <param name="eventData"></param>
    private void OnClickButton(GameObject go, PointerEventData eventData)
    {
        if (!m_clickEnable || !this.enabled)
        {
            return;
        }

        // Buttons are matched by GameObject name, so they must keep the names Photo and Story.
        switch (go.name)
        {
            case "Photo":
                showPhotosPop(go.transform.position);
                break;
            case "Story":

                // Taps are blocked first, so a second tap cannot start another scene change.
                m_clickEnable = false;

                MySceneManager.Instance.replaceSceneNoAds("StoryPage", true, 1f);

                break;
        }

    }

    private void showPhotosPop(Vector3 pos){
        GameObject popObj = GameObject.Instantiate(Resources.Load<GameObject>("PhotosPop"));
        popObj.transform.SetParent(this.transform, false);

        PhotosPop pop = popObj.GetComponent<PhotosPop>();
        pop.show(pos);
    }

    void initLevels()
    {
        foreach (LevelInfo levelInfo in m_levelInfos)
        {
            EventTriggerListener listener = EventTriggerListener.Get(levelInfo.gameObject);
            listener.OnDown += OnClickLevel;
            listener.ClickSound = "Map/hd_fx_sys_itemplus";

            // Each button gets the shared tap handler and click sound, and its lock state comes
            // from UnlockManager.
            if (UnlockManager.instance.isLevelLocked(levelInfo.levelId))
            {
                levelInfo.showLocked(true);
            }
            else
            {
                levelInfo.showLocked(false);
            }
        }
    }

    private void initCharacter()
    {
        // Key point i is the i-th child of keyPointsTrans, which is the index that
        // LevelInfo.keyPointIndex refers to.
        Vector3[] keyPoints = new Vector3[keyPointsTrans.childCount];
        for (int i = 0; i < keyPointsTrans.childCount; i++)
        {
            keyPoints[i] = keyPointsTrans.GetChild(i).position;
        }

        characterIcon.OnMoveEnd += new System.Action(OnCharacterMoveEnd);
        characterIcon.keyPoints = keyPoints;

        // Falls back to key point 0 when no button matches the saved sitting level. For example,
        // sitting level 3 with keyPointIndex 4 starts at the fifth child.
        int currentLevelIndex = 0;
        foreach (LevelInfo levelInfo in m_levelInfos)
        {
            if (levelInfo.levelId == GameData.Instance.CharacterSitLevelId)
            {
                currentLevelIndex = levelInfo.keyPointIndex;
                break;
            }
        }

        // Immediate placement raises no OnMoveEnd, so no level is entered at startup.
        characterIcon.moveToIndex(currentLevelIndex, true);
    }

    private void OnClickLevel(GameObject go, PointerEventData eventData)
    {
        if (!m_clickEnable || !this.enabled)
        {
            return;
        }

        LevelInfo levelInfo = go.GetComponent<LevelInfo>();

        // A button with levelId 0 is not a level and ignores taps.
        if(levelInfo == null || levelInfo.levelId == 0){
            return;
        }

        if (levelInfo.Locked)
        {
            // Only the level right after the highest available one can be bought. With
            // MaxAvailableId 3, level 4 opens the shop and level 6 only shows its bubble.
            if (levelInfo.levelId == GameData.Instance.MaxAvailableId + 1)
            {
                //解锁
                showMiniShop(levelInfo);
            }
            else
            {
                levelInfo.showBubble();
            }

            return;
        }

        selectLevel(levelInfo);

        // A tap effect is spawned on the button while the character walks.
        GameObject effect = GameObject.Instantiate(Resources.Load<GameObject>("5clickLevel"));
        effect.transform.SetParent(levelInfo.transform, false);
        effect.transform.position = levelInfo.transform.position;
    }

    private void showMiniShop(LevelInfo levelInfo)
    {
        MiniShopController shop = MiniShopController.ShowMiniShop(GameObject.Find("/Canvas").transform
            , MiniShopController.ShopType.Levels);
        // Getting the level unlocks the button, saves it as the new highest available level, and
        // walks there to enter it.
        shop.OnGetFree += delegate()
        {
            unlockLevel(levelInfo);
            GameData.Instance.setMaxAvailableId(levelInfo.levelId);
            selectLevel(levelInfo);
        };
    }

    private void unlockLevel(LevelInfo levelInfo)
    {
        levelInfo.showLocked(false);
    }

    private void selectLevel(LevelInfo levelInfo)
    {
        // Taps stay blocked from here until the scene changes.
        m_clickEnable = false;

        m_characterAction = CharacterAction.GoLevel;

        m_slectLevelInfo = levelInfo;

        characterIcon.moveToIndex(levelInfo.keyPointIndex, false);

        AudioManager.Instance.PlaySoundEffect("Map/walk");
    }

    private void selectLevelUnlock(LevelInfo levelInfo)
    {
        m_clickEnable = false;

        m_characterAction = CharacterAction.UnlockLevel;

        m_slectLevelInfo = levelInfo;

        characterIcon.moveToIndex(levelInfo.keyPointIndex, false);

        AudioManager.Instance.PlaySoundEffect("Map/walk");
    }

    private void OnCharacterMoveEnd(){
        if(m_characterAction == CharacterAction.GoLevel && m_slectLevelInfo != null){
            // Saving the level as the sitting position makes the next map visit start the
            // character there.
            GameData.Instance.setCharacterPosition(m_slectLevelInfo.levelId);
            gotoLevel(m_slectLevelInfo.levelId);
        }else if(m_characterAction == CharacterAction.UnlockLevel && m_slectLevelInfo != null){
            // Taps are allowed again, because the shop follows this walk instead of a scene
            // change.
            m_clickEnable = true;
            showMiniShop(m_slectLevelInfo);
        }
    }

    IEnumerator gotoLevelDelay(LevelInfo levelInfo, float delay)
    {
        yield return new WaitForSeconds(delay);
        gotoLevel(levelInfo.levelId);
    }

    void goHome()
    {
        // enabled also serves as a one-shot guard. Clearing it runs OnDisable, which unhooks the
        // listeners and closes the popups.
        if (!enabled)
        {
            return;
        }
        enabled = false;
        m_clickEnable = false;
        MySceneManager.Instance.replaceSceneNoAds("HomePage", true, 1.5f);
    }
    
    void gotoLevel(int levelId)
    {
        if(!enabled){
            return;
        }
        enabled = false;
        GameData.Instance.CurrentLevelId = levelId;
        // Level ids start at 1, so level 1 uses LevelScenes[0].
        string sceneName = MySceneManager.LevelScenes[levelId - 1];
        if(levelId == 1){
            TrainingDressUI.Reset();
        }
        MySceneManager.Instance.replaceSceneNoAds(sceneName, true, 1.5f);
    }

    private void OnViewAdded(Transform view)
    {
    }

    private void OnViewRemoved(Transform view)
    {
        if (PopUpManager.Instance.getViewCount() == 0)
        {
        }
    }

    private void OnUIDisAppear()
    {
        // Plays the same rope sound that showUI plays when the buttons appear.
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
    }
}
