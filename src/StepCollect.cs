/*
 * Shows one step object at a time, starting from the first one active in the scene, and moves
 * forward or back with optional wrap-around.
 */
using UnityEngine;

public class StepCollect : MonoBehaviour {

	public GameObject[] steps;
	public bool isRecycle = false;
	private GameObject m_active;
	private int m_stepIndex = 0;

	public GameObject active {
		get {
			return m_active;
		}
	}

	public int stepIndex {
		get {
			return m_stepIndex;
		}
	}

	// Use this for initialization
	void Start () {
		// If no step is active, the index stays 0 and active stays null.
		for(int i = 0; i < steps.Length; i ++) {
			if(steps[i].activeSelf) {
				m_active = steps[i];
				m_stepIndex = i;
				break;
			}
		}
	}

	public void NextStep() {
		m_stepIndex ++;

		// Without isRecycle the index is left out of range (steps.Length or -1) and nothing is
		// shown; IsOver then returns true.
		if(isRecycle) {
			if(m_stepIndex >= steps.Length) {
				m_stepIndex = 0;
			}
		} else if(m_stepIndex >= steps.Length) {
			return;
		}


		GameObject cur = steps[m_stepIndex];
		cur.SetActive(true);

		// Activating first means that a single step that wraps onto itself is not hidden.
		if(m_active && m_active != cur) {
			m_active.SetActive(false);
		}
		
		m_active = cur;
	}

	public void PrevStep() {
		m_stepIndex --;
		
		if(isRecycle) {
			if(m_stepIndex < 0) {
				m_stepIndex = steps.Length - 1;
			}
		} else if(m_stepIndex < 0) {
			return;
		}
		
		
		GameObject cur = steps[m_stepIndex];
		cur.SetActive(true);
		
		if(m_active && m_active != cur) {
			m_active.SetActive(false);
		}
		
		m_active = cur;		
	}

	public bool IsOver() {
		// True on the last step and after stepping past either end; e.g. 3 steps, index 2.
		return m_stepIndex + 1 >= steps.Length || m_stepIndex < 0;
	}
}
