/*
 * Drives a Spine runner from taps. Each accepted run call restarts a runTime countdown and counts
 * one run. The first call starts the looping run animation, the sounds and the particles; later
 * calls made while running raise the playback speed instead. Update lets the speed fall back
 * toward 1 and switches to standby when the countdown runs out. Standby resets the speed and stops
 * the looped sounds. Speed is held between 1 and 2 and is multiplied by speedScale to set the
 * skeleton's timeScale.
 */
using UnityEngine;
using System;
using Spine.Unity;

public class RunCharacter : MonoBehaviour {

    public ParticleSystem runParticle;

    private bool m_runEnable;
    private int m_runCount;

    private bool m_isRuning;
    private float m_leftTime;

    public string standbyAnimationName = "Standby";
    public string runAnimationName = "run";

    public float speedScale = 1;
    public float runTime = 1;

    private float m_runSpeed = 1;

    public bool runEnable {
        set {
            m_runEnable = value;
        }
    }

    public int runCount {
        get {
            return m_runCount;
        }
    }

    public event Action OnRunOnce;

    private SkeletonAnimation m_skeletonAnimation;

	/// <summary>
	/// An empty value means no running sound is playing. playSound and stopSound check it so the
	/// pair is never started or stopped twice.
	/// </summary>
	private string m_runSoundId1 = string.Empty;
	private string m_runSoundId2 = string.Empty;

	// Use this for initialization
	void Start () {
        m_skeletonAnimation = GetComponent<SkeletonAnimation>();

        // This has to come after GetComponent, because setSpeed writes to the skeleton's
        // timeScale.
        setSpeed(1);

        if (runParticle != null) {
            runParticle.gameObject.SetActive(false);
        }
	}

    void addCount() {
        m_runCount++;

        if (OnRunOnce != null) {
            OnRunOnce();
        }
    }

    // Update is called once per frame
    void Update () {
        if (m_runSpeed > 1) {
            // The speed drops by 0.003 each frame, not by time, so falling from the cap of 2 back
            // to 1 takes about 334 frames.
            setSpeed(m_runSpeed - 0.003f);
        }
        if (m_leftTime > 0) {
            m_leftTime -= Time.deltaTime;
            // Each run call refreshes the countdown to runTime, so standby only happens after
            // runTime seconds pass with no run.
            if (m_leftTime <= 0) {
                characterStandby();
            }
        }
	}

    /// <summary>
    /// This clears only the count and the countdown; the running state and the speed are left as
    /// they are.
    /// </summary>
    public void reset() {
        m_runCount = 0;
        m_leftTime = 0;
    }

    public void run() {
        if (!m_runEnable) {
            return;
        }
        m_leftTime = runTime;
        characterRun();
        // The count goes up on every accepted call, including calls that only speed the runner up.
        addCount();
    }

    public void stopRun() {
        characterStandby();
    }

    void characterRun() {
        if (m_isRuning) {
            // For example, starting at speed 1, three quick runs give 1.3, 1.6 and 1.9; a fourth
            // would give 2.2, which is clamped to 2.
            setSpeed(m_runSpeed + 0.3f);
            return;
        }
        m_skeletonAnimation.skeleton.SetToSetupPose();
        m_skeletonAnimation.state.ClearTracks();
        m_skeletonAnimation.state.SetAnimation(0, runAnimationName, true);
        playSound();
        m_isRuning = true;
        if (runParticle != null) {
            runParticle.gameObject.SetActive(true);
            runParticle.Play();
        }
    }

	/// <summary>
	/// Two looping tracks are started together and tracked by the ids that come back. Only a call
	/// made while no id is stored starts them.
	/// </summary>
	void playSound(){
		if(string.IsNullOrEmpty(m_runSoundId1))
		{
			m_runSoundId1 = AudioManager.Instance.PlayMusic("Training/running",1f,true);
			m_runSoundId2 = AudioManager.Instance.PlayMusic("Training/hannah13",1f,true);
		}
	}

	void stopSound()
	{
		if(!string.IsNullOrEmpty(m_runSoundId1))
		{
			 AudioManager.Instance.StopMusicByGUID(m_runSoundId1);
			AudioManager.Instance.StopMusicByGUID(m_runSoundId2);
			m_runSoundId1 = string.Empty;
			m_runSoundId2 = string.Empty;
		}
	}

    void characterStandby() {
        // Standby only applies when the runner is actually running, so repeated calls do not reset
        // the pose or the speed again.
        if (!m_isRuning) {
            return;
        }
        m_skeletonAnimation.skeleton.SetToSetupPose();
        m_skeletonAnimation.state.ClearTracks();
        m_skeletonAnimation.state.SetAnimation(0, standbyAnimationName, true);
        setSpeed(1);
		stopSound();
        m_isRuning = false;
        if (runParticle != null) {
            runParticle.gameObject.SetActive(false);
        }
    }

    void setSpeed(float speed) {
        if (speed > 2) {
            speed = 2;
        } else if (speed < 1) {
            speed = 1;
        }
        m_runSpeed = speed;
        // For example, a speed of 2 with a speedScale of 1.5 gives a timeScale of 3.
        m_skeletonAnimation.timeScale = m_runSpeed * speedScale;
        Debug.Log("speed------>" + speed);
    }
}
