/*
 * Publishes the tree-flower and petal materials assigned in the inspector as static fields, so
 * other scripts can read them without a reference to this component. Awake copies each of the 28
 * instance fields into its twin with the Global suffix. Readers must run after this Awake. Because
 * statics outlive the scene, the values stay until another instance's Awake overwrites them.
 */
using UnityEngine;

public class ManagerTreeFlowers : MonoBehaviour {

	/// <summary>
	/// Inspector slots for the tree-flower materials, one high-res and one low-res per flower type
	/// and color; an empty slot becomes a null static in Awake.
	/// </summary>
	public Material matTreeFlowers01pinkAtlasHighRes;
	public Material matTreeFlowers01pinkAtlasLowRes;
	public Material matTreeFlowers01purpleAtlasHighRes;
	public Material matTreeFlowers01purpleAtlasLowRes;
	public Material matTreeFlowers01redAtlasHighRes;
	public Material matTreeFlowers01redAtlasLowRes;
	public Material matTreeFlowers02blueAtlasHighRes;
	public Material matTreeFlowers02blueAtlasLowRes;
	public Material matTreeFlowers02pinkAtlasHighRes;
	public Material matTreeFlowers02pinkAtlasLowRes;
	public Material matTreeFlowers02purpleAtlasHighRes;
	public Material matTreeFlowers02purpleAtlasLowRes;
	public Material matTreeFlowers02redAtlasHighRes;
	public Material matTreeFlowers02redAtlasLowRes;

	/// <summary>
	/// Static copies of the slots above, filled only in Awake and null until an instance of this
	/// component has awoken.
	/// </summary>
	public static Material matTreeFlowers01pinkAtlasHighResGlobal;
	public static Material matTreeFlowers01pinkAtlasLowResGlobal;
	public static Material matTreeFlowers01purpleAtlasHighResGlobal;
	public static Material matTreeFlowers01purpleAtlasLowResGlobal;
	public static Material matTreeFlowers01redAtlasHighResGlobal;
	public static Material matTreeFlowers01redAtlasLowResGlobal;
	public static Material matTreeFlowers02blueAtlasHighResGlobal;
	public static Material matTreeFlowers02blueAtlasLowResGlobal;
	public static Material matTreeFlowers02pinkAtlasHighResGlobal;
	public static Material matTreeFlowers02pinkAtlasLowResGlobal;
	public static Material matTreeFlowers02purpleAtlasHighResGlobal;
	public static Material matTreeFlowers02purpleAtlasLowResGlobal;
	public static Material matTreeFlowers02redAtlasHighResGlobal;
	public static Material matTreeFlowers02redAtlasLowResGlobal;

	/// <summary>
	/// A spacer between the two material groups in the inspector.
	/// </summary>
	[Space]
	public Material matPetals01pinkAtlasHighRes;
	public Material matPetals01pinkAtlasLowRes;
	public Material matPetals01purpleAtlasHighRes;
	public Material matPetals01purpleAtlasLowRes;
	public Material matPetals01redAtlasHighRes;
	public Material matPetals01redAtlasLowRes;
	public Material matPetals02blueAtlasHighRes;
	public Material matPetals02blueAtlasLowRes;
	public Material matPetals02pinkAtlasHighRes;
	public Material matPetals02pinkAtlasLowRes;
	public Material matPetals02purpleAtlasHighRes;
	public Material matPetals02purpleAtlasLowRes;
	public Material matPetals02redAtlasHighRes;
	public Material matPetals02redAtlasLowRes;

	/// <summary>
	/// Static copies of the petal slots, set in Awake alongside the tree-flower statics and named
	/// the same way.
	/// </summary>
	public static Material matPetals01pinkAtlasHighResGlobal;
	public static Material matPetals01pinkAtlasLowResGlobal;
	public static Material matPetals01purpleAtlasHighResGlobal;
	public static Material matPetals01purpleAtlasLowResGlobal;
	public static Material matPetals01redAtlasHighResGlobal;
	public static Material matPetals01redAtlasLowResGlobal;
	public static Material matPetals02blueAtlasHighResGlobal;
	public static Material matPetals02blueAtlasLowResGlobal;
	public static Material matPetals02pinkAtlasHighResGlobal;
	public static Material matPetals02pinkAtlasLowResGlobal;
	public static Material matPetals02purpleAtlasHighResGlobal;
	public static Material matPetals02purpleAtlasLowResGlobal;
	public static Material matPetals02redAtlasHighResGlobal;
	public static Material matPetals02redAtlasLowResGlobal;

	/// <summary>
	/// For objects in a loading scene Unity runs every Awake before any Start, so scripts that read
	/// these statics from Start see this scene's materials; with two instances, whichever awakes
	/// last wins.
	/// </summary>
	void Awake() {
		// Each line copies one slot into its Global twin. Adding a material means adding the
		// inspector field, the static field and a line here, or the static stays null.
		matTreeFlowers01pinkAtlasHighResGlobal = matTreeFlowers01pinkAtlasHighRes;
		matTreeFlowers01pinkAtlasLowResGlobal = matTreeFlowers01pinkAtlasLowRes;
		matTreeFlowers01purpleAtlasHighResGlobal = matTreeFlowers01purpleAtlasHighRes;
		matTreeFlowers01purpleAtlasLowResGlobal = matTreeFlowers01purpleAtlasLowRes;
		matTreeFlowers01redAtlasHighResGlobal = matTreeFlowers01redAtlasHighRes;
		matTreeFlowers01redAtlasLowResGlobal = matTreeFlowers01redAtlasLowRes;
		matTreeFlowers02blueAtlasHighResGlobal = matTreeFlowers02blueAtlasHighRes;
		matTreeFlowers02blueAtlasLowResGlobal = matTreeFlowers02blueAtlasLowRes;
		matTreeFlowers02pinkAtlasHighResGlobal = matTreeFlowers02pinkAtlasHighRes;
		matTreeFlowers02pinkAtlasLowResGlobal = matTreeFlowers02pinkAtlasLowRes;
		matTreeFlowers02purpleAtlasHighResGlobal = matTreeFlowers02purpleAtlasHighRes;
		matTreeFlowers02purpleAtlasLowResGlobal = matTreeFlowers02purpleAtlasLowRes;
		matTreeFlowers02redAtlasHighResGlobal = matTreeFlowers02redAtlasHighRes;
		matTreeFlowers02redAtlasLowResGlobal = matTreeFlowers02redAtlasLowRes;
		// Petal assignments follow, in the same order as the field declarations.
		matPetals01pinkAtlasHighResGlobal = matPetals01pinkAtlasHighRes;
		matPetals01pinkAtlasLowResGlobal = matPetals01pinkAtlasLowRes;
		matPetals01purpleAtlasHighResGlobal = matPetals01purpleAtlasHighRes;
		matPetals01purpleAtlasLowResGlobal = matPetals01purpleAtlasLowRes;
		matPetals01redAtlasHighResGlobal = matPetals01redAtlasHighRes;
		matPetals01redAtlasLowResGlobal = matPetals01redAtlasLowRes;
		matPetals02blueAtlasHighResGlobal = matPetals02blueAtlasHighRes;
		matPetals02blueAtlasLowResGlobal = matPetals02blueAtlasLowRes;
		matPetals02pinkAtlasHighResGlobal = matPetals02pinkAtlasHighRes;
		matPetals02pinkAtlasLowResGlobal = matPetals02pinkAtlasLowRes;
		matPetals02purpleAtlasHighResGlobal = matPetals02purpleAtlasHighRes;
		matPetals02purpleAtlasLowResGlobal = matPetals02purpleAtlasLowRes;
		matPetals02redAtlasHighResGlobal = matPetals02redAtlasHighRes;
		matPetals02redAtlasLowResGlobal = matPetals02redAtlasLowRes;
	}
}
