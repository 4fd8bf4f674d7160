/*
 * Keeps the player's settings and progress in one lazily created instance and writes each change
 * to PlayerPrefs, calling Save after every write. loadDatas must run before the getters report
 * stored values. Until then the fields hold their defaults: audio on, level 1, score 0 and no
 * level complete. Booleans are stored as ints through bool.GetHashCode, which gives 1 for true and
 * 0 for false. Level completion lives in a six-slot array indexed by level id minus one and is
 * saved as a dash-separated string. Wear choices use static methods with their own keys and need
 * no instance.
 */
using UnityEngine;

public class GameData
{
    private const string FirstRunKey = "okddf45fg12xc1v5g2asd2df3bg1cxv3asd1asdc";	//是否首次运行
    private const string AudioSwitchKey = "r7c417ew5f26a1b6fgd458s2a1df5as6d5f454rv"; //音乐开关状态
    private const string MaxAvailableKey = "dfkjksdfj454dgd14545dfg21d5f45dg1ds5gas5"; //可玩的最大level
    private const string CompleteInfoKey = "df478g456df4g56d4sf8ghds5v14a5sd8f4ds845";//通关信息
    private const string CharacterPositionKey = "df45f4gsdfg14tr125u5kiol4iol255a1cdc12xc";//当前人物放置进度
    private const string MaxScoreKey = "dsjgkf15g4fdgh45fg4h5fgh45fs3df4g5dfg51b";//最高分
    public int CurrentLevelId = 1;
    public int ToCompleteId = 0;
    private bool m_FirstRunApp = false;
    private bool m_AudioOn = true;
    private int m_maxAvailableId = 1;//可游玩的最大line   
    /// <summary>
    /// Slot i holds the status of level i+1. Levels above 6 fall outside this array and are treated
    /// as not complete.
    /// </summary>
    private int[] m_LevelsCompleteInfo = new int[6]; //每个关卡的完成状态
    private const string CharacterName = "NerdyGirl";
    /// <summary>
    /// The default of 1 matches the fallback that loadDatas uses when no position was saved.
    /// </summary>
    private int m_characterSitLevelId = 1;
    private int m_maxScore = 0;//最高分

    /// <summary>
    /// Private, so Instance is the only way to get the object.
    /// </summary>
    private GameData()
    {
    }

    public bool AudioOn
    {
        get { return m_AudioOn; }
    }

    public int MaxAvailableId
    {
        get
        {
            return m_maxAvailableId;
        }
    }

    public int CharacterSitLevelId
    {
        get { return m_characterSitLevelId; }
    }

    public bool FirstRunApp
    {
        get { return m_FirstRunApp; }
    }

    public int MaxScore
    {
        get { return m_maxScore; }
        // Writes through to PlayerPrefs on every assignment, even when the value has not changed.
        set
        {
            m_maxScore = value;
            PlayerPrefs.SetInt(MaxScoreKey,m_maxScore);
            PlayerPrefs.Save();
        }
    }

    #region static field


    private static GameData m_instance = null;
    public static GameData Instance
    {
        get
        {
            // Created on first access and reused afterwards. Nothing is loaded here, so callers
            // still need loadDatas.
            if (m_instance == null)
            {
                m_instance = new GameData();
            }
            return m_instance;
        }
    }

    #endregion

    #region static method
    /// <summary>
    /// 加载本地保存的游戏数据
    /// </summary>
    public void loadDatas()
    {
        // A missing key defaults to 1, so audio is on for a new install. Only a stored 1 counts as
        // on, which matches setAudioOn storing true as 1.
        var audioOn = PlayerPrefs.GetInt(AudioSwitchKey, 1);
        m_AudioOn = audioOn == 1 ? true : false;

        var maxAvailableId = PlayerPrefs.GetInt(MaxAvailableKey, 1);
        m_maxAvailableId = maxAvailableId;

        var characterPosId = PlayerPrefs.GetInt(CharacterPositionKey, 1);
        m_characterSitLevelId = characterPosId;

        m_maxScore = PlayerPrefs.GetInt(MaxScoreKey, 0);

        // Yields an empty string when nothing was saved, and initCompleteInfo then leaves every
        // level at 0.
        string completeInfoStr = PlayerPrefs.GetString(CompleteInfoKey, string.Empty);
        initCompleteInfo(completeInfoStr);
    }

    private void initCompleteInfo(string completeInfoStr)
    {
        Debug.Log("get completeInfo--------->" + completeInfoStr);

        // Cleared first so that a shorter saved string cannot leave stale values from an earlier
        // load.
        for (int i = 0; i < m_LevelsCompleteInfo.Length; i++)
        {
            m_LevelsCompleteInfo[i] = 0;
        }

        // Example: "1-0-1-0-0-0-" splits into seven parts. The first six fill the slots as
        // 1,0,1,0,0,0, and the trailing empty part lies past the array, which ends the loop.
        var infos = completeInfoStr.Split('-');
        for(int i = 0; i < infos.Length; i++)
        {
            if(i >= m_LevelsCompleteInfo.Length)
                break;

            var info = infos[i];
            // An empty part, such as the one an empty saved string produces, leaves its slot at 0.
            // A non-numeric part makes int.Parse throw.
            if(info == null || info.Equals(string.Empty))
                continue;

            int completeInfo = int.Parse(info);
            m_LevelsCompleteInfo[i] = completeInfo;
        }
    }

    /// <summary>
    /// 是否首次运行
    /// </summary>
    /// <returns></returns>
    public bool isFirstRun()
    {
        // A missing key yields false.GetHashCode(), which is 0, so a fresh install reports a first
        // run until setFirstRun(false) stores 1.
        var firstRunValue = PlayerPrefs.GetInt(FirstRunKey, false.GetHashCode());
        return firstRunValue == false.GetHashCode() ? true : false;
    }

    /// <summary>
    /// 设置是否首次运行
    /// </summary>
    /// <param name="first"></param>
    public void setFirstRun(bool first)
    {
        // Stored inverted: a first run is stored as 0 and a later run as 1, the opposite of the
        // audio flag's encoding.
        var firstRunValue = first ? false.GetHashCode() : true.GetHashCode();
        PlayerPrefs.SetInt(FirstRunKey, firstRunValue);
        PlayerPrefs.Save();
    }
    #endregion

    #region 数据初始化
    /// <summary>
    /// Marks this session as the first run in memory while recording in storage that later launches
    /// are not first runs.
    /// </summary>
    public void initGameData()
    {
        m_FirstRunApp = true;
        setFirstRun(false);
    }

    /// <summary>
    /// 设置音乐开关
    /// </summary>
    /// <param name="isOn"></param>
    public void setAudioOn(bool isOn)
    {
        m_AudioOn = isOn;

        int value = isOn ? true.GetHashCode() : false.GetHashCode();
        PlayerPrefs.SetInt(AudioSwitchKey, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 该关卡是否已完成
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public bool isLevelComplete(int levelId)
    {
        // The id is one-based, so level 1 reads slot 0. Ids above the array length report false.
        if(levelId <= m_LevelsCompleteInfo.Length)
        {
            return m_LevelsCompleteInfo[levelId-1] > 0 ? true : false; 
        }else{
            return false;
        }
    }

    /// <summary>
    /// 完成某一关卡
    /// </summary>
    /// <param name="levelId">关卡id</param>
    /// <param name="isComplete">完成状态 0-未通关  1-通关未获得金币 2-已通关已获得金币</param>
    public void completeLevel(int levelId, int isComplete)
    {
        // Ids past the array are ignored, and nothing is saved.
        if(levelId > m_LevelsCompleteInfo.Length)
            return;

        m_LevelsCompleteInfo[levelId - 1] = isComplete;
        string completeInfoStr = string.Empty;
        // Storage keeps only completed or not: any positive status is written as 1. A status of 2
        // set here therefore reads back as 1 after the next loadDatas, while memory keeps 2 until
        // then.
        for(int i = 0; i < m_LevelsCompleteInfo.Length; i++)
        {
            if(m_LevelsCompleteInfo[i] > 0){
                completeInfoStr += "1" + "-";
            }else
                completeInfoStr += "0" + "-";
        }

        Debug.Log("construct completeInfo--------->"+completeInfoStr);
        PlayerPrefs.SetString(CompleteInfoKey, completeInfoStr);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 设置下一个可玩的level
    /// </summary>
    /// <param name="levelId"></param>
    public void setMaxAvailableId(int levelId)
    {
        // Ids below 1 are ignored, leaving both memory and storage unchanged.
        if (levelId < 1) return;
        
        m_maxAvailableId = levelId;
        PlayerPrefs.SetInt(MaxAvailableKey, levelId);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 保存人物位置
    /// </summary>
    /// <param name="levelId"> 在这个level的金币兑换之后，人物才会移动到这个位置 </param>
    public void setCharacterPosition(int levelId)
    {
        // Stored without a range check. loadDatas falls back to 1 only when no value was saved.
        m_characterSitLevelId = levelId;
        PlayerPrefs.SetInt(CharacterPositionKey, levelId);
        PlayerPrefs.Save();
    }
    #endregion

    #region set&get wear
    public static void setWear(CharacterConfigs.WearType wearType, int wearId)
    {

        // The key depends only on the wear type, so each type keeps a single saved id.
        var wearKey = getWearKey(wearType);
        PlayerPrefs.SetInt(wearKey, wearId);
        PlayerPrefs.Save();
    }

    public static int getWearId(CharacterConfigs.WearType wearType)
    {
        var wearKey = getWearKey(wearType);
        // Returns 0 for a type that was never saved.
        return PlayerPrefs.GetInt(wearKey, 0);
    }

    static string getWearKey(CharacterConfigs.WearType wearType)
    {
        // Example: Hat gives the key "NerdyGirl_hat".
        return GameData.CharacterName + "_" + getWearPrefix(wearType);
    }

    static string getWearPrefix(CharacterConfigs.WearType wearType)
    {
        var wearPrefix = string.Empty;
        switch (wearType)
        {
            case CharacterConfigs.WearType.Hat:
                wearPrefix = "hat";
                break;
            case CharacterConfigs.WearType.Clothes:
                wearPrefix = "clothes";
                break;
            case CharacterConfigs.WearType.Decoration:
                wearPrefix = "decoration";
                break;
            // Types not listed get an empty prefix, so they all share the key "NerdyGirl_".
            default:
                break;
        }
        return wearPrefix;
    }
    #endregion
}
