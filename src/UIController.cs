/*
 * Runs one level screen. It gathers the BaseTool components under toolsPlate and counts each tool
 * name once as the messenger reports it done. When all are done, or setLevelDone is broadcast, it
 * plays the finish effects, records the level for completion and shows the level photo and then
 * the star view. StartGame slides the tools in and pops the UI buttons, and replay resets the
 * flags, the counts and the tools. It also pauses for banner ads, confirms quitting, shows the
 * intro book with its voice, plays timed start voices and puts shop locks on tools.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine.UI;
using AdPublishForPanda;

public class UIController : ScreenShotUI
{
    private const string EVENT_LEVEL_DONE = "event_level_done";
    public ToolsPlate toolsPlate;
    public PublicBtnListController publicBtnListController;
    public Sprite lockSprite;
    /// <summary>
    /// Holds one array per AddTools call; initTools adds the single array found under toolsPlate.
    /// </summary>
    private List<BaseTool[]> m_toolsList = new List<BaseTool[]>();
    /// <summary>
    /// Counts distinct tool names reported done; reaching m_toolsTotalCount finishes the level.
    /// </summary>
    private int m_toolsFinishedCount = 0;
    private int m_toolsTotalCount = 0;
    private bool m_isLevelDone = false;
    private bool m_isLevelFailed = false;
    private string[] m_startVoices;
    private Coroutine m_levelVoiceCoroutine;
    /// <summary>
    /// Keyed by tool name, so onToolDone can ignore a name it has already counted.
    /// </summary>
    private Dictionary<string, bool> m_toolsFinishedDic = new Dictionary<string, bool>();
    /// <summary>
    /// Holds the seconds to wait after each start voice, matched to m_startVoices by index.
    /// </summary>
    private float[] m_voicesTime = new float[1];
    /// <summary>
    /// Being static, this count carries across levels and scene loads; only backToMap resets it.
    /// </summary>
    private static int LevelFinishCount = 0;
    /// <summary>
    /// Holds the GUID of the book voice while it plays, and is empty otherwise.
    /// </summary>
    private string m_bookSoundId = string.Empty;
    public List<BaseTool[]> toolsList
    {
        get { return m_toolsList; }
    }
    public int toolsFinishedCount
    {
        get { return m_toolsFinishedCount; }
    }
    public int toolsTotalCount
    {
        get { return m_toolsTotalCount; }
    }
    public bool isLevelDone
    {
        get { return m_isLevelDone; }
    }
    public bool isLevelFailed
    {
        get { return m_isLevelFailed; }
    }
    public string[] startVoices
    {
        set { m_startVoices = value; }
    }
    public float[] voicesTime
    {
        set { m_voicesTime = value; }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Each subscription here is undone in OnDisable, so a disabled controller ignores tool,
        // level and ad events.
        Messenger.AddListener<string>("event_tool_done", onToolDone);
        Messenger.AddListener(EVENT_LEVEL_DONE, OnLevelDone);
        Messenger.AddListener("event_ui_disappear_effect", OnUIDisAppear);
        PluginManager.Instance.OnAdsShowHandler += OnAdsShow;
        PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemove;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener<string>("event_tool_done", onToolDone);
        Messenger.RemoveListener(EVENT_LEVEL_DONE, OnLevelDone);
        Messenger.RemoveListener("event_ui_disappear_effect", OnUIDisAppear);
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShow;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemove;
    }

    void OnAdsShow(AdType adType)
    {
        if (adType == AdType.Banner)
        {
            // Freezes scaled time, which stops WaitForSeconds waits and default DOTween tweens
            // while a banner shows.
            Time.timeScale = 0;
        }
    }

    void OnAdsRemove(AdType adType)
    {
        if (adType == AdType.Banner)
        {
            Time.timeScale = 1;
        }
    }

    protected virtual void Start()
    {
        // Without a tools plate the tool list stays empty and the total stays 0.
        if (toolsPlate != null)
        {
            toolsPlate.OnPopTools += OnShowTools;
            initTools();
        }
        if (publicBtnListController != null)
        {
            publicBtnListController.OnQuit += quitPage;
        }
    }

    protected virtual void quitPage()
    {
        ConfirmPopUpController confirmPopUp = ConfirmPopUpController.CreateAlert();
        confirmPopUp.Show("Are you sure you want to return to the map page?", (bool result) =>
        {
            if (result)
            {
                showStarView();
            }
        });
    }

    protected virtual void OnShowTools()
    {

    }

    //添加小工具列表
    private void initTools()
    {
        // The overload without includeInactive finds tools only on active objects.
        BaseTool[] tools = toolsPlate.GetComponentsInChildren<BaseTool>();
        AddTools(tools);
        // The finish target equals the number of tools found, so the level completes after that
        // many distinct names are reported.
        m_toolsTotalCount = tools.Length;
    }

    private void AddTools(BaseTool[] tools)
    {
        foreach (BaseTool tool in tools)
        {
            // Each tool asks checkToolsEnable whether it may be used; the base answer is always
            // true.
            tool.toolEnableCheckHandler += checkToolsEnable;
        }
        m_toolsList.Add(tools);
    }

    public virtual bool checkToolsEnable(BaseTool tool)
    {
        return true;
    }

    public virtual void StartGame()
    {
        if (toolsPlate != null)
        {
            toolsPlate.popTools();
        }
        UIButton.ShowUIButton();
    }

    public void playVoices()
    {
        if (m_startVoices != null && m_voicesTime != null)
        {
            // Only the latest coroutine is kept, so stopVoices can stop only that one.
            m_levelVoiceCoroutine = StartCoroutine(doPlayLevelVoices());
        }
    }

    public void stopVoices()
    {
        if (m_levelVoiceCoroutine != null)
        {
            StopCoroutine(m_levelVoiceCoroutine);
            m_levelVoiceCoroutine = null;
        }
        if (m_startVoices != null)
        {
            for (int i = 0; i < m_startVoices.Length; i++)
            {
                // Every listed path is stopped, including voices that have already finished.
                AudioManager.Instance.StopMusicByPath(m_startVoices[i]);
            }
        }
    }

    IEnumerator doPlayLevelVoices()
    {
        for (int i = 0; i < m_startVoices.Length; i++)
        {
            AudioManager.Instance.PlayMusic(m_startVoices[i], 1, false, false);
            // The coroutine waits m_voicesTime[i] after starting voice i, so m_voicesTime needs at
            // least as many entries as m_startVoices.
            yield return new WaitForSeconds(m_voicesTime[i]);
        }
    }

    public static void setLevelDone()
    {
        // The broadcast reaches every enabled controller through OnLevelDone.
        Messenger.DispatchEvent(EVENT_LEVEL_DONE);
    }

    public virtual void replay()
    {
        m_isLevelFailed = false;
        m_isLevelDone = false;
        // Clearing the names and the count lets each tool be counted again.
        m_toolsFinishedDic.Clear();
        m_toolsFinishedCount = 0;
        foreach (BaseTool[] tools in m_toolsList)
        {
            foreach (BaseTool tool in tools)
            {
                tool.ResetStatus();
            }
        }
        //destory the level star effect
        GameObject finishEffect = GameObject.Find("Canvas/particles_finishlevel");
        if (finishEffect != null)
        {
            Destroy(finishEffect);
        }
    }

    public override void beforeScreenShot()
    {
        string[] objs = {
						"/Canvas/Left_Anchor",
						"/Canvas/Indicators",
						"/Canvas/public_btn_list",
                        "/Canvas/public_btn_skip",
                        "/GameLayer/MoreGameButton"
						};
        // These objects stay hidden during the capture until afterScreenShot shows them again.
        hideObjects(objs);
    }

    public override void afterScreenShot()
    {
        //restore ui componment
        showObjects();
    }

    protected virtual void onToolDone(string toolName)
    {
        // A repeated report for the same name returns early, so the count reaches the total only
        // once.
        if (isToolFinished(toolName))
        {
            return;
        }
        Debug.Log("toolDone-------------------->" + toolName);
        m_toolsFinishedDic[toolName] = true;
        m_toolsFinishedCount++;
        // With 3 tools, the third distinct name starts a 2.5 s wait before levelDone.
        if (m_toolsFinishedCount == m_toolsTotalCount)
        {
            delayLevelDone(2.5f);
        }
    }
    protected void showToolParticles(Vector3 pos)
    {
        GameObject effect = Instantiate(Resources.Load<GameObject>("1toolstar"));
        effect.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        effect.transform.position = pos;
    }

    public bool isToolFinished(string toolName)
    {
        // A name that is missing counts as unfinished.
        if (m_toolsFinishedDic.ContainsKey(toolName) && m_toolsFinishedDic[toolName])
        {
            return true;
        }
        return false;
    }

    private void OnLevelDone()
    {
        levelDone();
    }

    public void delayLevelDone(float delay)
    {
        StartCoroutine(doDelayLevelDone(delay));
    }

    IEnumerator doDelayLevelDone(float delay)
    {
        // A delay near zero finishes in the same frame instead of waiting for one.
        if (delay < 0.001f)
        {
            levelDone();
        }
        else
        {
            yield return new WaitForSeconds(delay);
            levelDone();
        }
    }

    public virtual void levelDone()
    {
        // This guard stops the tool count and a broadcast setLevelDone from finishing the level
        // twice.
        if (m_isLevelDone)
            return;
        AudioManager.Instance.PlaySoundEffect("UI/magicfinish", 1, 1);
        AudioManager.Instance.PlaySoundEffect("UI/heart", 1, 1);
        m_isLevelDone = true;
        ToolsOnLevelDone();
        //update the level status
        if (!GameData.Instance.isLevelComplete(GameData.Instance.CurrentLevelId))
        {
            // ToCompleteId is set only for a level that is not yet complete.
            GameData.Instance.ToCompleteId = GameData.Instance.CurrentLevelId;
        }
        GameObject finishEffect = Instantiate(Resources.Load<GameObject>("particles_finishlevel"));
        finishEffect.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        // Named so that replay can find and destroy it.
        finishEffect.name = "particles_finishlevel";
        // Counted toward the rate prompt in backToMap.
        LevelFinishCount++;
        showLevelPhoto();
    }

    protected virtual int getLevelStar()
    {
        return 0;
    }

    void showLevelPhoto()
    {
        // Level 4, for example, loads "Map/phone_4.png".
        string photo = "Map/phone_" + GameData.Instance.CurrentLevelId + ".png";
        LevelPhoto levelPhone = LevelPhoto.ShowLevelPhoto(GameObject.Find("/Canvas").transform);
        levelPhone.photoUrl = photo;
        levelPhone.OnCloseView += delegate
        {
            // Closing the photo opens the star view.
            showStarView();
        };
    }

    protected void showStarView()
    {
        StarView starView = StarView.ShowStarView(GameObject.Find("/Canvas").transform);
        starView.uiController = this;
        // getLevelStar returns 0 unless a subclass overrides it.
        starView.starCount = getLevelStar();
    }

    public void backToMap(bool goNext = false)
    {
        if (goNext)
        {
            MapUIController.GO_LEVEL(GameData.Instance.CurrentLevelId + 1);
        }
        // Reset once it reaches 3, so the rate prompt shows on every third completion; replays can
        // carry the count past 3 before the player returns to the map.
        if (LevelFinishCount >= 3)
        {
            LevelFinishCount = 0;
            // The rate prompt appears after 2 s and goes to the map 2 s after it closes; otherwise
            // the map loads after 1 s.
            StartCoroutine(showRateUS());
        }
        else
        {
            gotoMap(1f);
        }
    }

    public virtual void levelFailed()
    {
        // Only the first failure plays the sound, and replay clears the flag.
        if (m_isLevelFailed)
            return;
        AudioManager.Instance.PlaySoundEffect("UI/Menu_FailError09", 1f, 0f);
        m_isLevelFailed = true;
    }

    public void ToolsOnLevelDone()
    {
        foreach (BaseTool[] tools in m_toolsList)
        {
            foreach (BaseTool tool in tools)
            {
                tool.OnLevelDone();
            }
        }
    }

    public BaseTool getTool(string toolName)
    {
        foreach (BaseTool[] tools in m_toolsList)
        {
            foreach (BaseTool tool in tools)
            {
                if (tool.toolName.Equals(toolName))
                {
                    // The first match across all arrays wins; the method returns null when no tool
                    // has that name.
                    return tool;
                }
            }
        }
        return null;
    }

    IEnumerator showRateUS()
    {
        yield return new WaitForSeconds(2);
        RateUS.ShowRateUS(GameObject.Find("/Canvas").transform, () =>
        {
            gotoMap(2f);
        });
    }

    protected void showBook(int levelId, string bookSound, float soundTime, float delay)
    {
        StartCoroutine(doShowBook(levelId, bookSound, soundTime, delay));
    }

    IEnumerator doShowBook(int levelId, string bookSound, float soundTime, float delay)
    {
        yield return new WaitForSeconds(delay);

        LevelBook book = LevelBook.ShowBook(GameObject.Find("/GameLayer").transform, levelId);
        // Closing the book stops its voice, if any, and starts the game.
        book.OnBookClosed += () =>
        {
            if (!string.IsNullOrEmpty(m_bookSoundId))
            {
                AudioManager.Instance.StopMusicByGUID(m_bookSoundId);
                m_bookSoundId = string.Empty;
            }
            StartGame();
        };
        book.OnBookShow += () =>
        {
            // The voice starts only once the book is actually shown.
            m_bookSoundId = AudioManager.Instance.PlayMusic(bookSound, 1f, false, false);
        };
        // After soundTime the book is closed automatically if it still exists, which runs
        // OnBookClosed.
        yield return new WaitForSeconds(soundTime);
        if (book != null)
            book.OnClickClose();
    }

    void gotoMap(float delay)
    {
        // Disabling runs OnDisable, which drops every messenger and ad listener before the scene
        // changes.
        this.enabled = false;
        MySceneManager.Instance.replaceSceneNoAds("MapPage", true, delay);
    }

    void OnUIDisAppear()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
    }

    protected string getMainToolLockId(BaseTool tool)
    {
        // Level 2 with a tool named brush gives "level2_brush".
        return "level" + GameData.Instance.CurrentLevelId + "_" + tool.toolName;
    }

    protected string getSecondToolLockId(BaseTool tool)
    {
        // Level 2 with a tool named brush gives "level2_second_brush".
        return "level" + GameData.Instance.CurrentLevelId + "_second_" + tool.toolName;
    }

    public void lockTool(BaseTool tool, string toolLockId, MiniShopController.ShopType shopType)
    {
        UnlockManager.UnLockTime unLockTime = UnlockManager.UnLockTime.UnLockInTime;
        // Only a tool that is still locked gets a LockIcon; unlocking it plays particles and
        // unlocks the tool.
        if (UnlockManager.instance.Islocked(unLockTime, toolLockId, shopType))
        {
            tool.SetLocked();
            LockIcon lockIcon = tool.gameObject.AddComponent<LockIcon>();
            lockIcon.unlockTime = unLockTime;
            lockIcon.lockSprite = lockSprite;
            lockIcon.id = toolLockId;
            lockIcon.isLocked = true;
            lockIcon.lockImgPos = new Vector3(30f, -30f, 0f);
            lockIcon.shopType = shopType;
            lockIcon.UnlockedAction += (LockIcon icon) =>
            {
                Unlocked(icon);
                tool.SetUnlocked();
            };
        }
    }

    private void Unlocked(LockIcon lockIcon)
    {
        GameObject particle = Instantiate(Resources.Load<GameObject>("particles_dress1"));
        particle.transform.SetParent(GameObject.Find("/GameLayer").transform, false);
        // The particles appear at the lock icon's position, parented to GameLayer.
        particle.transform.position = lockIcon.transform.position;
    }
}
