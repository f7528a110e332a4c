/*
 * Builds clickable balloon icons in the game world through a singleton that holds the prefabs.
 * Each static Create method first checks that the manager exists, and most also check the loaded
 * scene or the tutorial flag; any failed check returns null. A passing call makes an empty holder
 * under the given parent, instantiates one prefab inside it, and points that prefab's
 * UIButtonMessage at the caller's target and method name. The grow-flower variant returns its
 * holder at once and fills it later from a coroutine. That coroutine loads the gardening atlas
 * once and shares it across calls.
 */
using UnityEngine;
using System.Collections;

public class BallonManager : MonoBehaviour {
	public GameObject ballonPrefab;
	public GameObject ballonShopSalesPrefab;
	public GameObject ballonCharacterPrefab;
	public GameObject ballonRoofPrefab;
	public GameObject ballonAirShipPrefab;
	public GameObject balloonFreeIconPrefab;
	public GameObject balloonNewsIconPrefab;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. While it is null, every Create method returns null.
	/// </summary>
	public static BallonManager instance = null;

	/// <summary>
	/// Atlas object shared by every grow-flower balloon. It stays null until the bundle callback
	/// instantiates it under this manager.
	/// </summary>
	private GameObject thmAtlas;
	/// <summary>
	/// Becomes true once an atlas load has been requested. A load error sets it back to false,
	/// which ends the waiting coroutines and lets a later call try again.
	/// </summary>
	private bool bLoadAtlas;
	
	public enum Type {
		Field,
		ShopSales,
		Character,
	}

	private void Awake() {
		// A second manager only logs the error and still replaces the instance, so the most recent
		// Awake wins.
		if (instance != null) {
			MeldavelMC.Unity.MCDebug.LogError("BallonManager already created!!");
		}
		instance = this;
		bLoadAtlas = false;
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// The object initializer assigns the parent before localPosition, so the position is relative
	/// to the parent.
	/// </summary>
	public static GameObject CreateBallon(Transform parent, Vector3 localPosition) {
		return new GameObject() {
			name = "balloon",
			layer = TalroraDirector.LayerSetting.Game,
			transform = {
				parent = parent,
				localPosition = localPosition,
			},
		};
	}

	/// <summary>
	/// Returns the empty holder right away. The balloon child appears only after the atlas is
	/// available, and never appears if the load fails.
	/// </summary>
	public static GameObject CreateGrowFlower(Transform parent, Vector3 localPosition, GameObject tget, string func, int itemID) {
		if (instance == null) {
			return null;
		}
		if (Application.loadedLevelName != "Scene_GameMain") {
			return null;
		}

		GameObject obj = CreateBallon(parent, localPosition);
		instance.CreateGrowFlowerObject(obj.transform, tget, func, itemID);
		return obj;
	}

	private void CreateGrowFlowerObject(Transform parent, GameObject tget, string func, int itemID) {
		StartCoroutine(CreateGrowFlowerObject_(parent, tget, func, itemID));
	}

	private IEnumerator CreateGrowFlowerObject_(Transform parent, GameObject tget, string func, int itemID) {
		if (!bLoadAtlas) {
			bLoadAtlas = true;
			TalroraApp.SharedInstance.MapAssetManager.Load("Thm_Gardening_Atlas" + Talrora.ClientDefine.AssetBundleExtension, (bundle, IsError) => {
				// Clearing the flag here lets every coroutine stuck in the wait loop below exit
				// without building anything.
				if (IsError || bundle == null) {
					bLoadAtlas = false;
					return;
				}
				// Skips instantiating the atlas if the manager was destroyed before the bundle
				// arrived.
				if (instance == null) {
					return;
				}
				thmAtlas = Object.Instantiate(bundle) as GameObject;
				thmAtlas.transform.parent = transform;
			});
		}

		// Every pending call polls here each frame, including calls made while a load is already
		// in flight.
		while (thmAtlas == null) {
			if (!bLoadAtlas) {
				yield break;
			}
			yield return null;
		}

		GameObject ballonObject = Object.Instantiate(instance.ballonPrefab) as GameObject;
		ballonObject.transform.parent = parent;
		ballonObject.transform.localPosition = Vector3.zero;
		// The prefab must have a child named "thmbnail" carrying a UISprite.
		UISprite spriteGrowTarget = ballonObject.transform.Find("thmbnail").GetComponent<UISprite>();
		spriteGrowTarget.atlas = thmAtlas.GetComponent<UIAtlas>();
		// Formats the item id as eight uppercase hex digits plus a suffix. For example, 255 gives
		// "000000FF_th".
		spriteGrowTarget.spriteName = itemID.ToString("X8") + "_th";
		UIButtonMessage ballonButton = ballonObject.GetComponent<UIButtonMessage>();
		ballonButton.target = tget;
		ballonButton.functionName = func;
	}

	/// <summary>
	/// Builds the balloon synchronously. The UIButtonMessage sits on the prefab root.
	/// </summary>
	public static GameObject CreateShopSales(Transform parent, Vector3 localPosition, GameObject tget, string func) {
		if (instance == null) {
			return null;
		}
		if (Application.loadedLevelName != "Scene_GameMain") {
			return null;
		}

		GameObject obj = CreateBallon(parent, localPosition);
		GameObject ballonObject = Object.Instantiate(instance.ballonShopSalesPrefab) as GameObject;
		ballonObject.transform.parent = obj.transform;
		ballonObject.transform.localPosition = Vector3.zero;
		UIButtonMessage ballonButton = ballonObject.GetComponent<UIButtonMessage>();
		ballonButton.target = tget;
		ballonButton.functionName = func;

		return obj;
	}

	public static GameObject CreateRoof(Transform parent, Vector3 localPosition, GameObject tget, string func) {
		if (instance == null) {
			return null;
		}
		if (Application.loadedLevelName != "Scene_GameMain") {
			return null;
		}

		GameObject obj = CreateBallon(parent, localPosition);
		GameObject ballonObject = Object.Instantiate(instance.ballonRoofPrefab) as GameObject;
		ballonObject.transform.parent = obj.transform;
		ballonObject.transform.localPosition = Vector3.zero;
		UIButtonMessage ballonButton = ballonObject.GetComponent<UIButtonMessage>();
		ballonButton.target = tget;
		ballonButton.functionName = func;

		return obj;
	}

	/// <summary>
	/// Checks only that the manager exists, so it builds in whichever scene is loaded.
	/// </summary>
	public static GameObject CreateAirship(Transform parent, Vector3 localPosition, GameObject tget, string func) {
		if (instance == null) {
			return null;
		}

		GameObject obj = CreateBallon(parent, localPosition);
		GameObject ballonObject = Object.Instantiate(instance.ballonAirShipPrefab) as GameObject;
		ballonObject.transform.parent = obj.transform;
		ballonObject.transform.localPosition = Vector3.zero;
		UIButtonMessage ballonButton = ballonObject.GetComponent<UIButtonMessage>();
		ballonButton.target = tget;
		ballonButton.functionName = func;

		return obj;
	}

	/// <summary>
	/// Also returns null while TutorialCompletion.PlayFlag() is true.
	/// </summary>
	public static GameObject CreateCharacter(Transform parent, Vector3 localPosition, GameObject tget, string func) {
		if (instance == null) {
			return null;
		}
		if (Application.loadedLevelName != "Scene_GameMain") {
			return null;
		}
		if (TutorialCompletion.PlayFlag()) {
			return null;
		}

		GameObject obj = CreateBallon(parent, localPosition);
		GameObject ballonObject = Object.Instantiate(instance.ballonCharacterPrefab) as GameObject;
		ballonObject.transform.parent = obj.transform;
		ballonObject.transform.localPosition = Vector3.zero;
		// In this prefab the button lives on a child named "balloon", not on the root.
		UIButtonMessage ballonButton = ballonObject.transform.Find("balloon").GetComponent<UIButtonMessage>();
		ballonButton.target = tget;
		ballonButton.functionName = func;

		return obj;
	}

	/// <summary>
	/// The button is optional here. Without a UIButtonMessage the icon still shows, but clicks go
	/// nowhere.
	/// </summary>
	public static GameObject CreateFreeIcon(Transform parent, Vector3 localPosition, GameObject target, string func) {
		if (instance == null) {
			return null;
		}
		if (Application.loadedLevelName != "Scene_GameMain") {
			return null;
		}
		if (TutorialCompletion.PlayFlag()) {
			return null;
		}

		GameObject obj = CreateBallon(parent, localPosition);
		GameObject ballonObject = Object.Instantiate(instance.balloonFreeIconPrefab) as GameObject;
		ballonObject.transform.parent = obj.transform;
		ballonObject.transform.localPosition = Vector3.zero;
		UIButtonMessage ballonButton = ballonObject.GetComponent<UIButtonMessage>();
		if (ballonButton != null) {
			ballonButton.target = target;
			ballonButton.functionName = func;
		}
		return obj;
	}

	/// <summary>
	/// Same gating and wiring as CreateFreeIcon, using the news prefab.
	/// </summary>
	public static GameObject CreateNewsIcon(Transform parent, Vector3 localPosition, GameObject target, string func) {
		if (instance == null) {
			return null;
		}
		if (Application.loadedLevelName != "Scene_GameMain") {
			return null;
		}
		if (TutorialCompletion.PlayFlag()) {
			return null;
		}

		GameObject obj = CreateBallon(parent, localPosition);
		GameObject ballonObject = Object.Instantiate(instance.balloonNewsIconPrefab) as GameObject;
		ballonObject.transform.parent = obj.transform;
		ballonObject.transform.localPosition = Vector3.zero;
		UIButtonMessage ballonButton = ballonObject.GetComponent<UIButtonMessage>();
		if (ballonButton != null) {
			ballonButton.target = target;
			ballonButton.functionName = func;
		}
		return obj;
	}
}
