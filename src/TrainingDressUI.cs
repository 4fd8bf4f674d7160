/*
 * A dressing-room scene that sits between the three training scenes. Static flags record whether
 * the sports suit is worn and which of run, jump and bicycle are finished; the training scenes set
 * them through the Finish methods. A short delay after Start, init uses the flags to pick the
 * outfit and prepare the cloth tool and sports menu, or to finish the level once all three sports
 * are done. Choosing a sport loads that sport's scene. The star count equals the number of sports
 * finished.
 */
using UnityEngine;
using System.Collections;

public class TrainingDressUI : UIController {

    public enum SportType {
        Run,
        Jump,
        Bicycle
    }

    public DressCharacter dressCharacter;
    public SportsMenu sportsMenu;
    public ClothsTool clothsTool;

    /// <summary>
    /// These are static, so they keep their values when scenes are replaced; only Reset clears
    /// them.
    /// </summary>
    private static bool M_RUN_FINISHED;
    private static bool M_JUMP_FINISHED;
    private static bool M_BICYCLE_FINISHED;

    private FingerTips m_fingerTips;

    /// <summary>
    /// This is an instance field, so it starts true again whenever the scene reloads. After the
    /// first choice it is false, and any further menu picks are ignored.
    /// </summary>
    private bool m_clickEnable = true;

    private static bool M_WEAR_SPORT = false;

    public static void Reset() {
        M_WEAR_SPORT = false;

        M_RUN_FINISHED = false;
        M_JUMP_FINISHED = false;
        M_BICYCLE_FINISHED = false;
    }

    public static void FinishWear() {
        M_WEAR_SPORT = true;
    }

    public static void FinishRun() {
        M_RUN_FINISHED = true;
    }

    public static void FinishJump() {
        M_JUMP_FINISHED = true;
    }

    public static void FinishBicycle() {
        M_BICYCLE_FINISHED = true;
    }


    protected override void Start() {
        base.Start();

        // Running init after a short delay lets the Start methods in the scene, including
        // ClothsTool.Start that saves the default bottom sprite, run first.
        Invoke("init", 0.01f);

        if (!M_WEAR_SPORT) {
            // Only the already-dressed path schedules StartGame here; the undressed path goes
            // through showBook instead.
            showBook(GameData.Instance.CurrentLevelId, "Training/hannah08", 5, 1);
        } else {
            Invoke("StartGame", 0.1f);
        }
    }

    private void init() {
        if (M_WEAR_SPORT) {
            // When all three sports are finished, the suit is shown in its after state and the
            // level completes 1.5 seconds later instead of reopening the menu.
            if (M_RUN_FINISHED && M_JUMP_FINISHED && M_BICYCLE_FINISHED) {
                AudioManager.Instance.PlaySoundEffect("Training/hannah16");
                dressCharacter.wearCloth(DressCharacter.ClothsType.SportSuitAfter);
                StartCoroutine(delayLevelDone());
            } else {
                sportsMenu.popMenu();
                dressCharacter.wearCloth(DressCharacter.ClothsType.SportSuit);
            }
        } else {
            dressCharacter.wearCloth(DressCharacter.ClothsType.NomalCloth);
            // The drag hint waits until the character has popped in.
            dressCharacter.OnPopCharacter += showDragTips;
        }
        // The character stays hidden until StartGame calls popCharacter.
        dressCharacter.hideCharacter();
        clothsTool.init(M_WEAR_SPORT);

        sportsMenu.setFinishIcons(M_RUN_FINISHED, M_JUMP_FINISHED, M_BICYCLE_FINISHED);
        sportsMenu.OnChooseSport += OnChooseSport;
    }

    public override void StartGame() {
        base.StartGame();

        dressCharacter.popCharacter();
    }

    private void showDragTips() {
        // The hint is only shown before the suit is worn, and at most one hint exists at a time.
        if (!M_WEAR_SPORT && m_fingerTips == null) {
            m_fingerTips = FingerTips.Create();

            Vector3 pos1 = clothsTool.transform.position + new Vector3(0.5f, 0.5f, 0);
            Vector3 pos2 = dressCharacter.transform.position + new Vector3(0.2f, 3.5f, 0);
            m_fingerTips.showTips(pos1, pos2);
        }
    }

    public override void replay() {
        base.replay();

        sportsMenu.hideMenu(0);

        // Reset clears every static flag before init runs, so a replay starts from the undressed
        // state with no sports finished.
        Reset();
        init();
        Invoke("StartGame", 0.1f);
    }

    /// <summary>
    /// Called when a cloth drag starts, which removes the drag hint.
    /// </summary>
    public void onDragClothBegin() {
        if (m_fingerTips != null) {
            Destroy(m_fingerTips.gameObject);
            m_fingerTips = null;
        }
    }

    public void wearSportsuit() {
        FinishWear();

        AudioManager.Instance.PlaySoundEffect("Training/amazing");
        dressCharacter.wearCloth(DressCharacter.ClothsType.SportSuit);
        sportsMenu.popMenu();
    }

    private void OnChooseSport(SportType sportType) {
        if (!m_clickEnable) {
            return;
        }
        // This is set before the scene change so a second tap during the load cannot start another
        // scene.
        m_clickEnable = false;
        sportsMenu.hideMenu();
        switch (sportType) {
            case SportType.Run:
                MySceneManager.Instance.replaceSceneNoAds("Level1_Run");
                AudioManager.Instance.PlaySoundEffect("Training/hannah09");
                break;
            case SportType.Jump:
                MySceneManager.Instance.replaceSceneNoAds("Level1_Jump");
                AudioManager.Instance.PlaySoundEffect("Training/hannah11");
                break;
            case SportType.Bicycle:
                MySceneManager.Instance.replaceSceneNoAds("Level1_Bicycle");
                AudioManager.Instance.PlaySoundEffect("Training/hannah10");
                break;
        }
    }


    /// <summary>
    /// For example, with run and jump finished but not bicycle, star ends at 2 and 2 is returned.
    /// </summary>
    protected override int getLevelStar() {
        int star = 0;

        if (M_RUN_FINISHED) {
            star++;
        }

        if (M_JUMP_FINISHED) {
            star++;
        }

        if (M_BICYCLE_FINISHED) {
            star++;
        }

        if (star == 3) {
            return 3;
        } else if (star == 2) {
            return 2;
        } else if (star == 1) {
            return 1;
        }

        return 0;
    }

    IEnumerator delayLevelDone() {
        yield return new WaitForSeconds(1.5f);

        levelDone();
    }

    public override void levelDone() {
        base.levelDone();
    }

}
