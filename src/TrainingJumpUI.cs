/*
 * Jump training. After the countdown, a random action button drops its icon every 4 seconds, and
 * the player must press that button while the icon is within range of its zone. A correct press
 * plays the matching jump, a star effect and a random cheer. Each finished jump animation raises
 * OnJumpEnd, which fills the heart bar and ends the level after jumpCount jumps. Until the first
 * correct press, Update shows a finger hint on a button whose icon is in range, once per drop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;

public class TrainingJumpUI : TrainingUI {

    public JumpCharacter jumpCharacter;
    public Transform jumpMenu;
    public HeartBar heartBar;

    private ActionIconDown[] actionIconDowns;

    private FingerTips m_fingerTips;

    public int jumpCount = 10;

    private bool m_showFingerTips = true;

    protected override void Start () {
        base.Start();

        // Presses are caught on pointer down, so timing is judged when the finger lands. The
        // listener's own click sound and effect are turned off because OnClickAction plays its own
        // sound.
        for (int i = 0; i < jumpMenu.childCount; i++) {
            EventTriggerListener ltn = EventTriggerListener.Get(jumpMenu.GetChild(i).gameObject);
            ltn.OnDown += OnClickAction;
            ltn.ClickSound = string.Empty;
            ltn.showEffect = false;
        }

        actionIconDowns = jumpMenu.GetComponentsInChildren<ActionIconDown>();

        jumpCharacter.OnJumpEnd += OnJumpEnd;

        heartBar.gameObject.SetActive(false);
        jumpMenu.gameObject.SetActive(false);

        m_showFingerTips = true;
    }

    // Update is called once per frame
    void Update () {
        // The flag is true at start, and randomAction sets it again on each new drop while a hint
        // object exists. It is cleared once the hint shows, so the hint is not rebuilt every
        // frame. A correct press destroys the hint, and after that randomAction never turns the
        // flag back on.
        if (m_showFingerTips) {
            foreach (var ad in actionIconDowns) {
                if (ad.ActionCorrect()) {
                    if (m_fingerTips == null) {
                        m_fingerTips = FingerTips.Create();
                    } else {
                        m_fingerTips.gameObject.SetActive(true);
                    }
                    m_fingerTips.showScale(ad.transform.position + new Vector3(0.5f, -0.5f, 0), Vector3.one, Vector3.one * 1.2f, 1f, 1);
                    m_showFingerTips = false;
                    return;
                }
            }
        }
	}


    protected override void startTraining() {
        jumpCharacter.jumpEnable = true;
        heartBar.gameObject.SetActive(true);
        jumpMenu.gameObject.SetActive(true);

        StartCoroutine(randomAction());
    }

    IEnumerator randomAction() {
        yield return new WaitForSeconds(1f);
        while (trainingEnable) {
            // The integer Range excludes its upper bound, so any index from 0 to Length minus 1
            // can be picked.
            int rdm = Random.Range(0, actionIconDowns.Length);
            actionIconDowns[rdm].ShowIconDown();
            if (m_fingerTips != null) {
                m_fingerTips.gameObject.SetActive(false);
                m_showFingerTips = true;
            }
            // With the default dropTime of 1.5 seconds, each icon has landed and hidden well
            // before the next drop 4 seconds later.
            yield return new WaitForSeconds(4);
        }
    }

    void OnJumpEnd() {
        AudioManager.Instance.PlaySoundEffect("Training/jump");

        // For example, with jumpCount 10 the tenth jump ends the level, and the bar is then set to
        // 10 / 10, which is full.
        if (jumpCharacter.jumpCount >= jumpCount) {
            levelDone();
        }
        float heartPercent = jumpCharacter.jumpCount * 1.0f / jumpCount;
        heartBar.setPercent(heartPercent);
    }

    void OnClickAction(GameObject go, PointerEventData eventData) {
        // levelDone turns off both enabled and trainingEnable, so presses made after the end are
        // ignored.
        if (!enabled || !trainingEnable) {
            return;
        }

        AudioManager.Instance.PlaySoundEffect("UI/button36");

        // The click sound plays even for a mistimed press; only a press made while the icon is in
        // range goes on.
        if (!checkClickCorrect(go)) {
            return;
        }

        if (m_fingerTips != null) {
            Destroy(m_fingerTips.gameObject);
            m_fingerTips = null;
        }

        // Only these three child names trigger a jump, but any correct press still gets the star
        // effect and a cheer.
        switch (go.name) {
            case "action1":
                jumpCharacter.jump(JumpCharacter.JumpAnimationName1);
                break;
            case "action2":
                jumpCharacter.jump(JumpCharacter.JumpAnimationName2);
                break;
            case "action3":
                jumpCharacter.jump(JumpCharacter.JumpAnimationName3);
                break;
        }

        GameObject starEffect = Instantiate(Resources.Load<GameObject>("8star"));
        starEffect.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        starEffect.transform.position = go.transform.position;

        string[] clipNames = new string[] { "Training/hannah14", "Training/hannah15", "Training/great", "Training/perfect", "Training/amazing", "Training/good_job" };
        // An upper bound of 6 picks indexes 0 to 5, which covers all six clips.
        int rdm = Random.Range(0, 6);
        AudioManager.Instance.PlaySoundEffect(clipNames[rdm]);
    }

    bool checkClickCorrect(GameObject go) {
        ActionIconDown aid = go.GetComponent<ActionIconDown>();
        if (aid == null) {
            return false;
        }
        return aid.ActionCorrect();
    }

    public override void levelDone() {
        base.levelDone();
        // Hiding every icon stops a half-finished drop from staying on screen after the level
        // ends.
        foreach (var aid in actionIconDowns) {
            aid.HideIcon();
        }

        TrainingDressUI.FinishJump();
    }

}
