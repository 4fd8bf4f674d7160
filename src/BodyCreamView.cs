/*
 * Runs the sun-cream mini game inside a pop view. show resets every part, and once the opening
 * animation ends the bottle appears. Tapping the bottle spreads the cream in, and swabbing it to
 * its last stage calls swabCreamEnd, which starts the energy bar and lets the umbrella be dragged.
 * The bar's events drive the hints, the darkened body and the smoke. A round ends through
 * openUmbrella, the bar reaching its end or the close button; the first two set success before
 * calling hide, so listeners read the final flag.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BodyCreamView : PopView {
	public CreamBody creamBody;
	public CreamBottle creamBottle;
	public Cream cream;
	public EnergyBar energyBar;
	public UmbrellaTool umbrellaTool;
	public Image umbrella;
	public ParticleSystem sunParticle;
	public Transform handTips;
	private FingerTips m_fingerTips;
	private bool m_success;
	private GameObject m_blacksmokeParticle;

	/// <summary>
	/// Read by BodyCreamTool when the view closes; it stays false after a close-button exit and
	/// becomes true only when openUmbrella completes while the bar is green.
	/// </summary>
	public bool success{
		get{
			return m_success;
		}
	}

	protected override void Start ()
	{
		base.Start ();
		OnShowEnd += OnShowView;
		energyBar.OnGreenStart += onGreenStart;
		energyBar.OnGreenEnd += onGreenEnd;
		energyBar.OnRedEnd += onRedEnd;
		umbrellaTool.OnDragUmbrella += removeFingerTips;
		EventTriggerListener.Get(transform.FindChild("content/closeBtn").gameObject).OnDown += (go,eventData) => {
			OnClickClose();
		};
		hideHandTips();
	}

	void OnClickClose(){
		hide ();
	}

	public override void show (Vector3 startPos){
		base.show(startPos);
		// Returns every part to its starting state so a replay starts clean; the umbrella image
		// stays hidden until openUmbrella, and umbrella dragging stays off until swabCreamEnd.
		creamBody.reset ();
		cream.reset ();
		energyBar.reset ();
		umbrella.gameObject.SetActive (false);
		umbrellaTool.SetDragEnable (false);
		umbrellaTool.gameObject.SetActive (true);
		sunParticle.gameObject.SetActive (false);
		m_success = false;
	}

	void OnShowView(){
		creamBottle.showBottle ();
	}

	/// <summary>
	/// Clears whatever the round spawned, so a round that ends partway leaves no smoke, hand hint
	/// or indicator behind.
	/// </summary>
	public override void hide(){
		base.hide ();
		if (m_blacksmokeParticle != null) {
			GameObject.Destroy (m_blacksmokeParticle);
			m_blacksmokeParticle = null;
		}
		hideHandTips ();
		Indicators.Instance.removeIndicators ();
	}

	public void popCream(){
		cream.showCream ();
	}

	public void showHandTips(){
		handTips.gameObject.SetActive (true);
		handTips.DOKill ();
		// Yoyos 30 units right and back forever; because hideHandTips parks x at -10, the hint
		// sways between -10 and 20 when it is shown after a hide.
		handTips.DOLocalMoveX (handTips.localPosition.x + 30f, 0.5f).SetLoops(-1,LoopType.Yoyo);
	}

	public void hideHandTips(){
		handTips.DOKill ();
		handTips.localPosition = new Vector3 (-10f, handTips.localPosition.y,handTips.localPosition.z);
		handTips.gameObject.SetActive (false);
	}

	public void swabCreamEnd(){
		energyBar.startRun ();
		umbrellaTool.SetDragEnable (true);
		sunParticle.gameObject.SetActive (true);
		AudioManager.Instance.PlaySoundEffect ("Spa/countdown");
	}

	void onGreenStart(){
		umbrellaTool.showDragTips ();
		creamBody.showBlackBody ();
		if (m_fingerTips == null) {
			m_fingerTips = FingerTips.Create ();
			Vector3 handStartPos = umbrellaTool.transform.position + new Vector3 (0f,0f,0f);
			Vector3 handEndPos = transform.position + new Vector3 (0.5f,-1f,0f);
			m_fingerTips.showTips (handStartPos, handEndPos, 2f);
		}
		AudioManager.Instance.PlaySoundEffect ("Spa/shiny");
	}

	void removeFingerTips(){
		if (m_fingerTips != null) {
			GameObject.Destroy (m_fingerTips.gameObject);
			m_fingerTips = null;
		}
	}

	void onGreenEnd(){
		removeFingerTips();
		if (m_blacksmokeParticle == null) {
			AudioManager.Instance.PlaySoundEffect ("Spa/wrong");
			AudioManager.Instance.PlaySoundEffect("Spa/frying",1f,0.5f);
			m_blacksmokeParticle = Instantiate (Resources.Load<GameObject> ("11blacksmoke"));
			m_blacksmokeParticle.transform.SetParent (transform,false);
			m_blacksmokeParticle.transform.localPosition = new Vector3 (0,-90,0);
		}
	}

	void onRedEnd(){
		onFailed (EnergyBar.EnergyStep.End);
	}

	public void openUmbrella(){
		energyBar.stopRun ();
		umbrella.gameObject.SetActive (true);
		umbrella.transform.localScale = Vector3.zero;
		umbrella.transform.DOScale (Vector3.one, 0.8f).OnComplete (
            ()=>
			{
				// The bar is already stopped, so its step is frozen here: only Green counts as
				// success, and Blue (too early) or Red (too late) fail.
				if(energyBar.energyStep == EnergyBar.EnergyStep.Green){
					onSuccess();
				}else{
					onFailed(energyBar.energyStep);
				}
			}
            );
		AudioManager.Instance.PlaySoundEffect ("Spa/umbrella");
	}

	void onFailed(EnergyBar.EnergyStep step){
		m_success = false;
		hide ();
		AudioManager.Instance.PlaySoundEffect ("Spa/fail");
		AudioManager.Instance.PlaySoundEffect ("Spa/hannah25");
	}

	void onSuccess(){
		m_success = true;
		hide ();
		AudioManager.Instance.PlaySoundEffect ("Training/hannah16");
	}
}
