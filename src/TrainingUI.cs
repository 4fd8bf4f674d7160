/*
 * Base for the training scenes. Start shows the tap prompt, links the tap to the 3-2-1 countdown
 * and links the countdown's end to startTraining, which subclasses override to begin.
 * trainingEnable is the shared gate that subclasses check before reacting to input. levelDone
 * turns off that gate and this component, plays the finish sound and particles, and replaces the
 * scene with the first level scene. Quitting asks for confirmation first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrainingUI :UIController
{

    private bool m_trainingEnable = true;

    public bool trainingEnable {
        get {
            return m_trainingEnable;
        }
        set {
            m_trainingEnable = value;
        }
    }

    public TapBegin tapBegin;
    public Go321 go321;
    // Use this for initialization
    protected override void Start () {
        base.Start();

        tapBegin.showTap();
        // The handler is attached just after showTap, which is fine because OnTapBegin only fires
        // when the player clicks.
        tapBegin.OnTapBegin += () => {
            go321.show321GO();
        };
        go321.OnAnimationEnd += startTraining;

        Invoke("showUIButton",0.1f);

        AudioManager.Instance.PlaySoundEffect("Training/hannah12");
    }



    private void showUIButton()
    {
        UIButton.ShowUIButton();
    }

    /// <summary>
    /// Empty here; subclasses turn on their own input and visuals in this method.
    /// </summary>
    protected virtual void startTraining() {
        
    }

    protected override void quitPage() {
        ConfirmPopUpController cp = ConfirmPopUpController.CreateAlert();
        cp.Show("Are you sure you want to return to the dress room?", result=> {
            if (result) {
                MySceneManager.Instance.replaceSceneNoAds(MySceneManager.LevelScenes[0]);
                // Disabling the component makes subclass input handlers, which check enabled,
                // ignore presses while the scene is being replaced.
                enabled = false;
            }
        });
    }

    public override void levelDone()
    {
        Debug.Log("levelDone----------->");
        enabled = false;
        // Both flags are turned off so that subclass handlers and loops such as randomAction stop
        // reacting once the level is done.
        m_trainingEnable = false;
        AudioManager.Instance.PlaySoundEffect("UI/magicfinish", 1f, 1f);

        var finishEffect = Instantiate(Resources.Load<GameObject>("particles_finishlevel"));
        finishEffect.transform.SetParent(GameObject.Find("/Canvas").transform, false);

        MySceneManager.Instance.replaceSceneNoAds(MySceneManager.LevelScenes[0], false, 2f);
    }
}
