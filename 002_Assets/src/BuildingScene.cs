/*
 * Plays a build-completion sequence for each MapObject in the static objList. For each object it
 * pans the game camera to it, plays effects, completes the build, sends the end request, and waits
 * for a confirmation window to finish. Afterwards it restores input, returns to the main menu and
 * destroys itself.
 */
using UnityEngine;
using System.Collections;
using Talrora.Net;

public class BuildingScene : MonoBehaviour {
	public GameObject windowPrefab;
	/// <summary>
	/// Must be assigned before Start, because Play iterates it.
	/// </summary>
	static public MapObject[] objList;

	private GameObject windowObject;
	private UICamera camGame;

	private void Awake() {
		// Input stays blocked from Awake until every object has been processed.
		UICamera.allowInput = false;
	}

	private void Start() {
		camGame = UICamera.FindCameraForLayer(9);
		StartCoroutine(Play());
	}

	private IEnumerator Play() {
		foreach (MapObject obj in objList) {
			yield return StartCoroutine(MoveCamera(obj.transform.localPosition));

			if (Effect.instance != null) {
				Effect.instance.Play(Effect.Type.Open, obj.transform.localPosition);
			}
			obj.BuildCompletion();
			obj.AddBuildXP();
			SoundPlayer.PlaySE(SoundPlayer.SE.BUILD);

			var req = (ReqEndSetObject)TalroraNetCommand.REQ_END_SET_OBJECT.ToRequest();
			req.item_template_id = (uint)obj.id;
			req.item_index_x_y = obj.itemIndex;
			req.time = (uint)MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();
			req.Connect(null, 1000);

			GameObject go = Object.Instantiate(windowPrefab) as GameObject;
			go.transform.parent = transform;
			SmWindow win = go.GetComponent<SmWindow>();
			win.Init(string.Format(Localization.instance.Get("SHOP_001"),
			                       Localization.instance.Get("ITEM_NAME_" + obj.id.ToString("X8"))));
			while (!win.IsFinished) {
				yield return null;
			}
		}
		UICamera.allowInput = true;
		MainMenuController.ReturnMainMenu();
		Destroy(this.gameObject);
	}

	private IEnumerator MoveCamera(Vector3 pos) {
		Vector3 camPos = CameraController.CameraClipingClamp(pos);
		while (true) {
			// Moves 10% of the remaining distance each frame while keeping z fixed. From 100 units
			// away the steps are 10, 9, 8.1, and so on, until a step drops below 0.01.
			Vector3 delta = (camPos - camGame.cachedCamera.transform.localPosition) * 0.1f;
			delta.z = 0;
			camGame.cachedCamera.transform.localPosition += delta;
			if (delta.magnitude < 0.01f) {
				break;
			}
			yield return null;
		}
	}
}
