/*
 * Run training with two pedals that must be pressed alternately, starting with the left. Each
 * accepted press disables its own pedal, enables the other and calls run. Every counted run raises
 * checkResult through OnRunOnce, which fills the heart bar and finishes the level at runCount.
 * Finger hints guide the first presses: the left pedal at the start, the right pedal after the
 * first run, and no hint after the second.
 */
using UnityEngine;

public class TrainingRunUI : TrainingUI {

    public RunCharacter runCharacter;
    public Pedal pedalL;
    public Pedal pedalR;
    public HeartBar heartBar;

    private FingerTips m_fingerTips;

    public int runCount = 50;

    protected override void Start () {
        base.Start();

        pedalL.OnClickPedal += OnClickPedalL;
        pedalR.OnClickPedal += OnClickPedalR;
        // The right pedal starts disabled, so the first accepted press has to be the left one.
        pedalR.ClickEnable = false;

        runCharacter.OnRunOnce += checkResult;

        heartBar.gameObject.SetActive(false);
        pedalL.gameObject.SetActive(false);
        pedalR.gameObject.SetActive(false);
    }

    protected override void startTraining() {
        runCharacter.reset();
        runCharacter.runEnable = true;
        heartBar.gameObject.SetActive(true);
        pedalL.gameObject.SetActive(true);
        pedalR.gameObject.SetActive(true);

        showFingerTips(pedalL.transform.position + new Vector3(0.5f, -0.5f, 0));
    }

    void OnClickPedalL() {
        if (!enabled || !trainingEnable) {
            return;
        }
        if (!pedalL.ClickEnable) {
            return;
        }

        pedalL.ClickEnable = false;
        pedalR.ClickEnable = true;

        runCharacter.run();

        // runCount is 1 only after the very first left press, so the hint moves to the right pedal
        // just once.
        if (runCharacter.runCount == 1) {
            showFingerTips(pedalR.transform.position + new Vector3(0.5f, -0.5f, 0));
        }
    }

    void OnClickPedalR() {
        if (!enabled || !trainingEnable) {
            return;
        }
        if (!pedalR.ClickEnable) {
            return;
        }

        pedalR.ClickEnable = false;
        pedalL.ClickEnable = true;

        runCharacter.run();

        // The second run is the first right press, after which the hint is hidden for good.
        if (runCharacter.runCount == 2 && m_fingerTips != null) {
            m_fingerTips.gameObject.SetActive(false);
        }
    }

    void showFingerTips(Vector3 pos) {
        if (m_fingerTips == null) {
            m_fingerTips = FingerTips.Create();
        } else {
            m_fingerTips.gameObject.SetActive(true);
        }
        m_fingerTips.showScale(pos, Vector3.one, Vector3.one * 1.2f, 0.5f);
    }

    void checkResult() {
        // For example, with runCount 50 the fiftieth accepted press fills the bar and calls
        // levelDone. levelDone clears trainingEnable, so later presses are ignored.
        if (runCharacter.runCount >= runCount) {
            levelDone();
        }
        float heartPercent = runCharacter.runCount * 1.0f / runCount;
        heartBar.setPercent(heartPercent);
    }

    public override void levelDone() {
        base.levelDone();

        runCharacter.stopRun();
        AudioManager.Instance.PlaySoundEffect("Training/hannah16");

        TrainingDressUI.FinishRun();
    }
}
