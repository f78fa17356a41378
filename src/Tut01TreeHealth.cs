/*
 * Shows the fill and ring icon once ManagerValues.numBranchesAdded equals 4, then pulses their
 * tint alpha between minAlpha (0 unless set) and 0.4 with iTween, one second per leg. DoneRamping
 * flips direction and rearms RampCheck after each leg, until a further branch or a finished tree
 * sets iconDone and stops new legs.
 */
using UnityEngine;

public class Tut01TreeHealth : MonoBehaviour {

	public GameObject fill;
	public GameObject ring;

	float minAlpha;
	float rampTime = 1.0f;
	float maxAlpha = 0.4f;

	bool rampingUp = false;
	bool startRamp = true;

	bool iconDone = false;

	int numBranchesStart = 4;

	bool active = false;

	void Start () {

		SetAlpha(0.0f);

		fill.SetActive(false);
		ring.SetActive(false);

	}

	void Update () {

			if(!active && ManagerValues.numBranchesAdded == numBranchesStart) {

				fill.SetActive(true);
				ring.SetActive(true);
				active = true;
			}
			
			if(active) {

				// A branch beyond the fourth stops the running tween and queues one last fade from
				// 0.4 down to minAlpha.
				if(!iconDone && ( numBranchesStart < ManagerValues.numBranchesAdded)) {
					iTween.Stop(gameObject);
					rampingUp = false;
					startRamp = true;
					iconDone = true;
				}
				
				RampCheck();
				
				if(ManagerValues.treeFinished) {
					iconDone = true;
				}
			}

	}

	void RampCheck () {

		if(startRamp == true) {

			// rampingUp starts false, so the first leg fades down from 0.4.
			if(rampingUp == true) {

				iTween.ValueTo(gameObject, iTween.Hash("from", minAlpha, "to", maxAlpha, "easeType", "easeOutQuad", "time", rampTime, "onupdate", "SetAlpha", "onComplete", "DoneRamping", "onCompleteTarget", gameObject));
			}
			else {

				iTween.ValueTo(gameObject, iTween.Hash("from", maxAlpha, "to", minAlpha, "easeType", "easeInQuad", "time", rampTime, "onupdate", "SetAlpha", "onComplete", "DoneRamping", "onCompleteTarget", gameObject));
			}
			
			startRamp = false;
		}
	}

	private void SetAlpha(float AlphaLevel) {

		Color tempColor = fill.renderer.material.GetColor("_TintColor");
		tempColor.a = AlphaLevel;
		fill.renderer.material.SetColor("_TintColor", tempColor);

		tempColor = ring.renderer.material.GetColor("_TintColor");
		tempColor.a = AlphaLevel;
		ring.renderer.material.SetColor("_TintColor", tempColor);
	}

	private void DoneRamping () {

		// Once iconDone is set, startRamp stays false, so RampCheck starts no further tween.
		if(!iconDone) {
			rampingUp = !rampingUp;
			startRamp = true;
		}
	}

	private void TurnOff () {
		gameObject.SetActive(false);
	}

}
