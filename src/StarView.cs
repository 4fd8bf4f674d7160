/*
 * A level-result popup that reveals the earned stars one by one, then offers replay, home and,
 * when allowed, next. ShowStarView only instantiates the prefab. The caller sets uiController and
 * starCount before Start runs on a later frame, because Start reads starCount to choose the
 * buttons. Start wires the buttons, sets the level text and launches showStarts, which enables
 * clicks only after the stars finish. A button press goes through OnClickBtn once, calls into
 * UIController and plays the disappear effect.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarView : SoundView
{

    /// <summary>
    /// 等级
    /// </summary>
    public Transform levelStars;

    /// <summary>
    /// 等级
    /// </summary>
    public Text levelTxt;

    /// <summary>
    /// 界面管理
    /// </summary>
    private UIController m_uiController;


    /// <summary>
    /// 星星个数
    /// </summary>
    private int m_starCount;


    /// <summary>
    /// 点击有效性
    /// </summary>
    private bool m_clickEnable;

    /// <summary>
    /// 界面特效
    /// </summary>
    private ViewEffect m_viewEffect;

    /// <summary>
    /// 设置界面管理
    /// </summary>
    public UIController uiController
    {
        set { m_uiController = value; }
    }

    /// <summary>
    /// 设置星星数量
    /// </summary>
    public int starCount
    {
        set { m_starCount = value; }
    }

    /// <summary>
    /// 显示星星界面
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static StarView ShowStarView(Transform parent)
    {
        GameObject starView = (GameObject) GameObject.Instantiate(Resources.Load("starView"));
        starView.transform.SetParent(parent, false);

        StarView starCtn= starView.transform.GetComponent<StarView>();

        return starCtn;
    }

    /// <summary>
    /// 启动
    /// </summary>
    private void Start()
    {
        // These paths must match the prefab: FindChild returns null for a missing child, and the
        // gameObject accesses below would then throw.
        Transform replayBtn=transform.FindChild("content/replayBtn");
        Transform homeBtn=transform.FindChild("content/homeBtn");
        Transform nextBtn=transform.FindChild("content/nextBtn");
        Transform noNextBtn=transform.FindChild("content/noNextBtn");

        EventTriggerListener.Get(replayBtn.gameObject).OnDown += (go, eventData) => { OnClickBtn(0); };
        EventTriggerListener.Get(homeBtn.gameObject).OnDown += (go, eventData) => { OnClickBtn(1); };

        // Level 5 hides both next buttons and spreads replay and home to x = -80 and 80, keeping
        // their y and z.
        if (GameData.Instance.CurrentLevelId == 5)
        {
            nextBtn.gameObject.SetActive(false);
            noNextBtn.gameObject.SetActive(false);

            //位置调整
            replayBtn.localPosition = new Vector3(-80, replayBtn.localPosition.y, replayBtn.localPosition.z);
            homeBtn.localPosition = new Vector3(80, homeBtn.localPosition.y, homeBtn.localPosition.z);
        }
        else
        {
            // Zero stars shows the noNext button, which has no handler, so next cannot be taken
            // without a star.
            if (m_starCount== 0)
            {
                nextBtn.gameObject.SetActive(false);
                noNextBtn.gameObject.SetActive(true);
            }
            else
            {
                nextBtn.gameObject.SetActive(true);
                noNextBtn.gameObject.SetActive(false);

                EventTriggerListener.Get(nextBtn.gameObject).OnDown += (go, eventData) => { OnClickBtn(2); };
            }



        }
        //动画
        m_viewEffect = GetComponent<ViewEffect>();
        m_viewEffect.delayShow(0.1f);

        levelTxt.text = "Level "+GameData.Instance.CurrentLevelId;

        //显示
        StartCoroutine(showStarts());

        playOpenSound();

    }


    /// <summary>
    /// 显示星星
    /// </summary>
    /// <returns></returns>
    private IEnumerator showStarts()
    {
        yield return new WaitForSeconds(1);

        int count = levelStars.childCount;
        for (int i = 0; i < count; i++)
        {
            // Children below starCount pop in with an overshoot scale, 0.5 s apart, and the rest
            // are hidden. With 3 children and starCount 2, star 0 appears at about 1 s and star 1
            // at 1.5 s, star 2 is hidden, and clicks open at about 2.5 s.
            if (m_starCount > i)
            {
                Transform star = levelStars.GetChild(i);

                star.gameObject.SetActive(true);
                star.localScale = Vector3.zero;
                star.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

                AudioManager.Instance.PlaySoundEffect("UI/heart", 1, 0);

                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                levelStars.GetChild(i).gameObject.SetActive(false);
            }
        }


        yield return new WaitForSeconds(0.5f);
        m_clickEnable = true;


    }

    /// <summary>
    /// 点击按钮
    /// </summary>
    /// <param name="actionType"></param>
    private void OnClickBtn(int actionType)
    {

        // Presses before the stars finish, or with no UIController set, are dropped. The first
        // accepted press disables further clicks for good.
        if (!m_clickEnable || m_uiController == null)
        {
            return;
        }
        m_clickEnable = false;

        if (actionType == 0)
        {
            m_uiController.replay();
        }
        // For replay (0) neither later branch matches, so only replay is called.
        if (actionType == 1)
        {
            m_uiController.backToMap(false);
        }
        else if (actionType == 2)
        {
            // Next returns to the map with true only below level 5; at level 5 or above it acts
            // like home.
            if (GameData.Instance.CurrentLevelId < 5)
            {
                m_uiController.backToMap(true);
            }
            else
            {
                m_uiController.backToMap(false);
            }
        }
        playCloseSound();
        m_viewEffect.disAppear();


    }
}
