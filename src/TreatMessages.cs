/*
 * Runs a chain of tutorial messages keyed to ManagerValues.numTotalAdded. Each message fades in to
 * half alpha when the count equals its number, then fades out and deactivates once the count
 * passes it. The placement message, at count 2, always runs; touch-bird (3), wildlife-reacts (4)
 * and collect-all (5) run only when isFirstTreatUnlock is set, and each is checked only while the
 * previous message object is inactive. The fades are iTween.ValueTo tweens that call SetAlpha* by
 * name on each update and Deactivate* on completion, all acting on the materials' "_TintColor"
 * alpha.
 */
using UnityEngine;

public class TreatMessages : MonoBehaviour {
	
	public GameObject visualCollectAll;
	public GameObject visualPlacement;
	public GameObject visualTouchBird;
	public GameObject visualWildlifeReacts;
	
	/// <summary>
	/// Enables the three later messages; without it only the placement message is shown.
	/// </summary>
	public bool isFirstTreatUnlock;
	/// <summary>
	/// Index into texPlacement chosen in Start, so it must lie within that array.
	/// </summary>
	public int texPlacementMember;
	public Texture[] texPlacement;
	
	// tuners
	float fadeTime = 0.5f;
	/// <summary>
	/// X offset used on narrower screens, multiplied by ManagerValues.scaleFactor.
	/// </summary>
	float aspectAdjust = -18;
	
	// private
	bool displayedPlacement;
	bool donePlacement;
	bool displayedTouchBird;
	bool doneTouchBird;
	bool displayedWildlifeReacts;
	bool doneWildlifeReacts;
	bool displayedCollectAll;
	bool doneCollectAll;
	
	void Start() {
		
		// bump left if 5:4 res
		if(Camera.main.aspect < 1.7f) {
			// The 1.7 threshold leaves 16:9 (about 1.78) alone while catching 16:10 and 4:3; at
			// scale 1 the object moves 18 units left and shrinks by 7%.
			aspectAdjust *= ManagerValues.scaleFactor;
			transform.SetPositionX(transform.position.x + aspectAdjust);
			transform.localScale *= 0.93f;
		}
		
		// check texPlacement array
		SetTexPlacement();
		
		// unify X payload for tutorial messages
		UnifyPositionsX();
		
		// !!! make sure alpha is zero before deactivating all items for first run!!!
		InitialAlpha();
		
		// make sure all tutorial messages are deactivated at this point
		DeactivateAll();
		
	}
	
	void Update() {
		
		if(!donePlacement) { CheckPlacement(); }
		if(isFirstTreatUnlock) {
			// A later message can appear only after the previous one's fade-out has deactivated
			// it. Because the check uses equality, the message shows only if it runs while the
			// count equals its number.
			if(!doneTouchBird && !visualPlacement.activeSelf) { CheckTouchBird(); }
			if(!doneWildlifeReacts && !visualTouchBird.activeSelf) { CheckWildlifeReacts(); }
			if(!doneCollectAll && !visualWildlifeReacts.activeSelf) { CheckCollectAll(); }
		}
	}
	
	/// <summary>
	/// Has two phases: show once the count is exactly 2, then, once displayed, fade out when the
	/// count exceeds 2, with donePlacement stopping further checks.
	/// </summary>
	void CheckPlacement() {
		if(!displayedPlacement) {
			if (ManagerValues.numTotalAdded == 2) {
				visualPlacement.SetActive(true);
				// The fade-in peaks at 0.5 alpha over fadeTime seconds, calling SetAlphaPlacement
				// on this object with each interpolated value.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaPlacement"));
				displayedPlacement = true; }
		}
		else {
			if (ManagerValues.numTotalAdded > 2) {
				// Fades from 0.5 back to 0 and deactivates the object when done, which is what
				// lets the next message in the chain be checked.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaPlacement", "oncomplete", "DeactivatePlacement"));
				donePlacement = true; }
		}
	}
	
	void CheckTouchBird() {
		if(!displayedTouchBird) {
			if (ManagerValues.numTotalAdded == 3) {
				visualTouchBird.SetActive(true);
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaTouchBird"));
				displayedTouchBird = true; }
		}
		else {
			if (ManagerValues.numTotalAdded > 3) {
				iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaTouchBird", "oncomplete", "DeactivateTouchBird"));
				doneTouchBird = true; }
		}
	}
	
	void CheckWildlifeReacts() {
		if(!displayedWildlifeReacts) {
			if (ManagerValues.numTotalAdded == 4) {
				visualWildlifeReacts.SetActive(true);
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaWildlifeReacts"));
				displayedWildlifeReacts = true; }
		}
		else {
			if (ManagerValues.numTotalAdded > 4) {
				iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaWildlifeReacts", "oncomplete", "DeactivateWildlifeReacts"));
				doneWildlifeReacts = true; }
		}
	}
	
	void CheckCollectAll() {
		if(!displayedCollectAll) {
			if (ManagerValues.numTotalAdded == 5) {
				visualCollectAll.SetActive(true);
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.5f, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaCollectAll"));
				displayedCollectAll = true; }
		}
		else {
			if (ManagerValues.numTotalAdded > 5) {
				iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0, "easeType", "linear", "time", fadeTime, "onupdate", "SetAlphaCollectAll", "oncomplete", "DeactivateCollectAll"));
				doneCollectAll = true; }
		}
	}
	
	void SetTexPlacement() {
		// The chosen texture replaces the placement message's main texture once, at start.
		visualPlacement.renderer.material.mainTexture = texPlacement[texPlacementMember];
	}
	
	void UnifyPositionsX() {
		// Each message takes the placement message's x and keeps its own y and z.
		visualCollectAll.transform.position = new Vector3(visualPlacement.transform.position.x, visualCollectAll.transform.position.y, visualCollectAll.transform.position.z);
		visualTouchBird.transform.position = new Vector3(visualPlacement.transform.position.x, visualTouchBird.transform.position.y, visualTouchBird.transform.position.z);
		visualWildlifeReacts.transform.position = new Vector3(visualPlacement.transform.position.x, visualWildlifeReacts.transform.position.y, visualWildlifeReacts.transform.position.z);
	}
	
	void DeactivateCollectAll() {
		visualCollectAll.SetActive(false);
	}
	
	void DeactivatePlacement() {
		visualPlacement.SetActive(false);
	}
	
	void DeactivateTouchBird() {
		visualTouchBird.SetActive(false);
	}
	
	void DeactivateWildlifeReacts() {
		visualWildlifeReacts.SetActive(false);
	}
	
	void DeactivateAll() {
		visualCollectAll.SetActive(false);
		visualPlacement.SetActive(false);
		visualTouchBird.SetActive(false);
		visualWildlifeReacts.SetActive(false);
	}
	
	void InitialAlpha() {
		// Only alpha is zeroed and the tint's colour is kept, so the first fade-in starts from
		// invisible.
		Color colorAlpha = visualCollectAll.renderer.material.GetColor("_TintColor");
		colorAlpha.a = 0;
		visualCollectAll.renderer.material.SetColor("_TintColor", colorAlpha);
		
		colorAlpha = visualPlacement.renderer.material.GetColor("_TintColor");
		colorAlpha.a = 0;
		visualPlacement.renderer.material.SetColor("_TintColor", colorAlpha);
		
		colorAlpha = visualTouchBird.renderer.material.GetColor("_TintColor");
		colorAlpha.a = 0;
		visualTouchBird.renderer.material.SetColor("_TintColor", colorAlpha);
		
		colorAlpha = visualWildlifeReacts.renderer.material.GetColor("_TintColor");
		colorAlpha.a = 0;
		visualWildlifeReacts.renderer.material.SetColor("_TintColor", colorAlpha);
	}
	
	void SetAlphaCollectAll(float Alpha) {
		// Called by the tweens with the current value; only the alpha of the tint is replaced.
		Color colorAlpha = visualCollectAll.renderer.material.GetColor("_TintColor");
		colorAlpha.a = Alpha;
		visualCollectAll.renderer.material.SetColor("_TintColor", colorAlpha);
	}
	
	void SetAlphaPlacement(float Alpha) {
		Color colorAlpha = visualPlacement.renderer.material.GetColor("_TintColor");
		colorAlpha.a = Alpha;
		visualPlacement.renderer.material.SetColor("_TintColor", colorAlpha);
	}
	
	void SetAlphaTouchBird(float Alpha) {
		Color colorAlpha = visualTouchBird.renderer.material.GetColor("_TintColor");
		colorAlpha.a = Alpha;
		visualTouchBird.renderer.material.SetColor("_TintColor", colorAlpha);
	}
	
	void SetAlphaWildlifeReacts(float Alpha) {
		Color colorAlpha = visualWildlifeReacts.renderer.material.GetColor("_TintColor");
		colorAlpha.a = Alpha;
		visualWildlifeReacts.renderer.material.SetColor("_TintColor", colorAlpha);
	}
}
