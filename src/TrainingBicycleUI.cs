/*
 * Runs the bicycle training, where the player taps the left and right pedals in turn to make the
 * character pedal. Each accepted tap calls `runCharacter.run`. The character's `OnRunOnce` event
 * calls `checkResult`, which fills the heart bar and ends the level at `runCount` runs. Finger
 * hints guide the first two taps.
 */
using DG.Tweening;
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TrainingBicycleUI : TrainingUI
{

	public RunCharacter runCharacter;
	
	public Pedal pedalL;

	public Pedal pedalR;

	public HeartBar heartBar;

	/// <summary>
	/// Number of runs needed to finish. At the default of 50, each run adds 2% to the heart bar.
	/// </summary>
	public int runCount = 50;

	private FingerTips m_fingerTips;

	public TrainingBicycleUI ()
	{
	}


	protected override void Start ()
	{
		base.Start ();
		pedalL.OnClickPedal += OnClickPedalL;
		pedalR.OnClickPedal += OnClickPedalR;
		// Only the left pedal is enabled at first. Each accepted tap then swaps which pedal is
		// enabled, so taps must alternate.
		pedalR.ClickEnable = false;
		runCharacter.OnRunOnce += checkResult;
		heartBar.gameObject.SetActive (false);
		pedalL.gameObject.SetActive (false);
		pedalR.gameObject.SetActive (false);
	}

	protected override void startTraining ()
	{
		runCharacter.reset();
		runCharacter.runEnable = true;
		heartBar.gameObject.SetActive (true);
		pedalL.gameObject.SetActive (true);
		pedalR.gameObject.SetActive (true);
		// The hint is placed half a unit right of and below the left pedal.
		showFingerTips (pedalL.transform.position + new Vector3 (0.5f ,-0.5f,0));
	}

	private void OnClickPedalL(){
		if (!enabled || !trainingEnable) {
			return;		
		}
		if (!pedalL.ClickEnable) {
			return;		
		}

		pedalL.ClickEnable = false;
		pedalR.ClickEnable = true;
		runCharacter.run ();
		// After the first run, the hint moves to the right pedal.
		if(runCharacter.runCount == 1){
			showFingerTips (pedalR.transform.position + new Vector3 (0.5f ,-0.5f,0));		
		}
	}

	private void OnClickPedalR(){
		if (!enabled  || !trainingEnable) {
			return;		
		}
		if (!pedalR.ClickEnable) {
			return;		
		}
		pedalR.ClickEnable = false;
		pedalL.ClickEnable = true;
		runCharacter.run ();
		// After the second run, the hint is hidden for the rest of the session.
		if (runCharacter.runCount == 2 && m_fingerTips != null) {
			m_fingerTips.gameObject.SetActive(false);	
		}
	}
		
	private void showFingerTips(Vector3 pos){
		// The hint object is created once and reused, and only shown again after that.
		if (m_fingerTips == null) {
			m_fingerTips = FingerTips.Create();		
		}else{
			m_fingerTips.gameObject.SetActive(true);		
		}
		m_fingerTips.showScale(pos, Vector3.one, Vector3.one * 1.2f, 0.5f, -1);	
	}

	private void checkResult()
	{
		if (runCharacter.runCount >= runCount)
		{
			this.levelDone();		
		}
		// For example, 25 runs of 50 gives 0.5. The level ends when the run count reaches the
		// target.
		float heartPercent = runCharacter.runCount  * 1.0f / runCount;
		heartBar.setPercent (heartPercent);
	}

	public override void levelDone(){
		base.levelDone ();
		runCharacter.stopRun ();
		TrainingDressUI.FinishBicycle ();

	}
}
