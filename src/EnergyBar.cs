/*
 * Moves an arrow along a bar every frame after startRun and reports when it enters the green zone,
 * leaves it and reaches the end. The step advances through Stop, Blue, Green, Red and End in
 * order. Each event fires at most once per run because it requires the previous step.
 */
using UnityEngine;

public class EnergyBar : MonoBehaviour {

	public Transform arrow;
	public Transform startPos;
	public Transform greenPos1;
	public Transform greenPos2;
	public Transform endPos;
	private bool m_runing;
	private EnergyStep m_step;
	public float moveDelta = 1f;

	public enum EnergyStep{
		Stop,
		Blue,
		Green,
		Red,
		End
	}

	public event System.Action OnGreenStart;
	public event System.Action OnGreenEnd;
	public event System.Action OnRedEnd;

	public EnergyStep energyStep{
		get{
			return m_step;
		}
	}

	void Start () {
	
	}

	void Update () {
		if (m_runing) {
			// The arrow moves moveDelta local units per frame, so its speed follows the frame
			// rate; the checks start from the end marker and work back, so only the furthest
			// marker passed is handled.
			if(arrow.localPosition.x < endPos.localPosition.x){
				arrow.localPosition = new Vector3(arrow.localPosition.x + moveDelta,arrow.localPosition.y,arrow.localPosition.z);
				if(arrow.localPosition.x >= endPos.localPosition.x){
					arrow.localPosition = new Vector3(endPos.localPosition.x,arrow.localPosition.y,arrow.localPosition.z);
					if(m_step == EnergyStep.Red){
						m_step = EnergyStep.End;
						if(OnRedEnd != null){
							OnRedEnd();
						}
					}
				}else if(arrow.localPosition.x >= greenPos2.localPosition.x){
					if(m_step == EnergyStep.Green){
						m_step = EnergyStep.Red;
						if(OnGreenEnd != null){
							OnGreenEnd();
						}
					}
				}else if(arrow.localPosition.x >= greenPos1.localPosition.x){
					// Blue becomes Green only when OnGreenStart has a listener; otherwise the step
					// stays Blue and no later event fires.
					if(m_step == EnergyStep.Blue && OnGreenStart != null){
						m_step = EnergyStep.Green;
						OnGreenStart();
					}
				}
			}
		}
	}

	public void reset(){
		Vector3 temp = arrow.localPosition;
		temp.x = startPos.localPosition.x;
		arrow.localPosition = temp;
		m_runing = false;
		m_step = EnergyStep.Stop;
	}

	public void startRun(){
		m_runing = true;
		m_step = EnergyStep.Blue;
	}

	public void stopRun(){
		m_runing = false;
	}
}
