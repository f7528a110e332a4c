/*
 * Pans and zooms the orthographic camera of the UICamera for layer 9 from touch input. LateUpdate
 * runs TouchProc while bFlag is set: one finger drags once past a threshold, and two fingers pinch
 * to change distance. After release, the last drag keeps moving the camera and decays each frame.
 * Every change goes through AddCameraPosition, which clamps size and position and records them per
 * Map.world in a static dictionary. That dictionary restores the view when the world is entered
 * again.
 */
using System.Collections.Generic;

using UnityEngine;

using MeldavelMC.Unity;

public class CameraController : MonoBehaviour {
	/// <summary>
	/// Used as the camera's orthographicSize and clamped to nearDistance..farDistance.
	/// </summary>
	public float distance;
	public float nearDistance;
	public float farDistance;
	/// <summary>
	/// When false, touch is ignored and any drift is stopped.
	/// </summary>
	public static bool bFlag = true;
	/// <summary>
	/// Holds the bounds in camera local space: x is min X, y is min Y, z is max X, and w is max Y.
	/// </summary>
	public static Vector4 clip = new Vector4(-700f, 700f, 700f, 700f);

	struct SavedCamInfo {
		public float lastDistance;
		public Vector3 lastPosition;
	}
	/// <summary>
	/// Static and keyed by world, so the entries outlive this component until ResetCamInfo clears
	/// them.
	/// </summary>
	static Dictionary<int, SavedCamInfo> lastCam = new Dictionary<int, SavedCamInfo>();


	enum TouchState{
		Off,
		On,
	}
	public bool isChangedRotate {
		get;
		private set;
	}

	Vector2 lastDelta = Vector2.zero;
	public static CameraController sharedInstance {
		get;
		private set;
	}
	UICamera cam;
	UICamera cam2D;
	UICamera.MouseOrTouch[] touches;
	int[] touchIds;
	int touchCount;
	TouchState touchState;
	float dragThreshold;
	Vector3 vGizmoPos;

	void Awake() {
		sharedInstance = this;
	}

	void Start() {
		cam = UICamera.FindCameraForLayer(9);
		touches = new UICamera.MouseOrTouch[2];
		touches[0] = new UICamera.MouseOrTouch();
		touches[1] = new UICamera.MouseOrTouch();
		touchIds = new int[2];
		touchIds[0] = touchIds[1] = 0;

		if (lastCam.ContainsKey(Map.world)) {
			SavedCamInfo info = lastCam[Map.world];
			distance = info.lastDistance;
			if (cam.cachedCamera != null) {
				cam.cachedCamera.transform.localPosition = info.lastPosition;
			}
		}

		// Applies the size and clamps even when nothing was saved, and creates the entry for this
		// world.
		AddCameraPosition(Vector3.zero);
		lastDelta = Vector2.zero;
	}

	void LateUpdate() {
		if (cam == null) {
			MCDebug.Log("cam == null");
			return;
		}
		isChangedRotate = false;
		if (bFlag) {
			TouchProc();
		} else {
			lastDelta.x = lastDelta.y = 0f;
			touchState = TouchState.Off;
		}

		// Decays the velocity before it is used. A drag of 10 becomes 8 and then 6.4, and values
		// below 0.0001 snap to zero.
		lastDelta *= 0.8f;
		if (touchState == TouchState.Off) {
			if (lastDelta.x != 0f || lastDelta.y != 0f) {
				Move(lastDelta);
				if (Mathf.Abs(lastDelta.x) < 0.0001f) {
					lastDelta.x = 0f;
				}
				if (Mathf.Abs(lastDelta.y) < 0.0001f) {
					lastDelta.y = 0f;
				}
			}
		}
	}

	private void TouchProc() {
		int c = Input.touchCount;

		// The first frame with touches records start positions and finger ids without moving the
		// camera.
		if (touchState == TouchState.Off) {
			if (c <= 0) {
				return;
			}
			if (c == 1) {
				Touch touch = Input.GetTouch(0);
				touches[0].pos = touch.position;
				touchIds[0] = touch.fingerId;
				touchCount = 1;
			}  else {
				for (int i = 0; i < 2; ++i) {
					Touch touch = Input.GetTouch(i);
					touches[i].pos = touch.position;
					touchIds[i] = touch.fingerId;
				}
				touchCount = 2;
			}
			touchState = TouchState.On;
			dragThreshold = 0f;
		} else if (touchState == TouchState.On) {
			if (touchCount == 1) {
				// A change in finger count or finger id ends the gesture, after which drift
				// continues from lastDelta.
				if (c != 1) {
					touchState = TouchState.Off;
					return;
				}
				Touch touch = Input.GetTouch(0);
				if (touch.fingerId != touchIds[0]) {
					touchState = TouchState.Off;
					return;
				}
				Vector2 pos1 = touch.position;

				// Subtracts the current point from the start point in world units, so the camera
				// moves opposite the finger.
				Vector2 delta = cam.cachedCamera.ScreenToWorldPoint(new Vector3(touches[0].pos.x, touches[0].pos.y, 10) )
					- cam.cachedCamera.ScreenToWorldPoint(new Vector3(pos1.x, pos1.y, 10));

				// Until the drag measured from the touch start exceeds the click threshold scaled
				// to world units, the camera does not move, so taps are not treated as drags.
				if (dragThreshold < cam.touchClickThreshold * GetCameraScale()) {
					dragThreshold = delta.magnitude;
				} else if (delta.x != 0f || delta.y != 0f) {
					Move(delta);
					lastDelta = delta;
					touches[0].pos = pos1;
				}
			} else {
				if (c < 2) {
					touchState = TouchState.Off;
					return;
				}
				Touch touch0 = Input.GetTouch(0);
				Vector2 pos1 = touch0.position;
				UICamera.MouseOrTouch prev1 = Touch(touch0.fingerId);
				Touch touch1 = Input.GetTouch(1);
				Vector2 pos2 = touch1.position;
				UICamera.MouseOrTouch prev2 = Touch(touch1.fingerId);

				if (prev1 == null || prev2 == null) {
					touchState = TouchState.Off;
					return;
				}

				Vector2 delta0 = pos1 - pos2;
				Vector2 delta1 = prev1.pos - prev2.pos;
				// Positive when the fingers spread apart. Spreading by 10 pixels lowers distance
				// by 20 and zooms in.
				float deltaMagnitude = delta0.magnitude - delta1.magnitude;
				if (dragThreshold < 1f) {
					dragThreshold = Mathf.Abs(deltaMagnitude);
				} else if (Mathf.Abs(deltaMagnitude) > 0.5f) {
					distance += deltaMagnitude * -2f;
					AddCameraPosition(Vector3.zero);
					prev1.pos = pos1;
					prev2.pos = pos2;
				}
			}
		}
	}

	private UICamera.MouseOrTouch Touch(int fingerId) {
		for (int i = 0; i < 2; ++i) {
			if (touchIds[i] == fingerId) {
				return touches[i];
			}
		}
		return null;
	}

	private void Move(Vector2 delta) {
		Vector3 delta3 = new Vector3(delta.x, delta.y, 0);
		AddCameraPosition(delta3);
	}

	private void AddCameraPosition(Vector3 v) {
		if (cam == null) {
			MCDebug.Log("cam == null");
			return;
		}
		Camera c = cam.cachedCamera;
		if (c == null) {
			MCDebug.Log("c == null");
			return;
		}

		// Clamping comes before the position clamp, because CameraClipingClamp derives its bounds
		// from distance.
		distance = Mathf.Clamp(distance, nearDistance, farDistance);
		c.orthographicSize = distance;

		c.transform.localPosition = CameraClipingClamp(c.transform.localPosition + v);

		SavedCamInfo info;
		if (lastCam.ContainsKey(Map.world)) {
			info = lastCam[Map.world];
		} else {
			info = new SavedCamInfo();
		}
		info.lastDistance = distance;
		info.lastPosition = c.transform.localPosition;
		lastCam[Map.world] = info;
	}

	/// <summary>
	/// Shrinks the clip bounds by half the visible area in world units, so the view edge stays
	/// inside them. With clip x from -700 to 700, a screen width of 960 and a scale of 1, x is
	/// limited to -220..220. If the view is wider than the clip, the crossed bounds are swapped.
	/// </summary>
	public static Vector3 CameraClipingClamp(Vector3 camPos) {
		float f1 = GetCameraScale();
		float f2 = clip.x + MCCameraResizer2D.ScreenSize.x / 2 * f1;
		float f3 = clip.z - MCCameraResizer2D.ScreenSize.x / 2 * f1;
		float f5 = clip.y + MCCameraResizer2D.ScreenSize.y / 2 * f1;
		float f6 = clip.w - MCCameraResizer2D.ScreenSize.y / 2 * f1;
		if (f2 > f3) {
			float swap = f2;
			f2 = f3;
			f3 = swap;
		}
		if (f5 > f6) {
			float swap = f5;
			f5 = f6;
			f6 = swap;
		}
		camPos.x = Mathf.Clamp(camPos.x, f2, f3);
		camPos.y = Mathf.Clamp(camPos.y, f5, f6);
		return camPos;
	}

	private void AddCameraRotate(float degreeY) {
		Camera c = cam.cachedCamera;
		if (c == null) {
			return;
		}

		Vector3 euler = c.transform.eulerAngles;
		euler.y += degreeY;
		c.transform.eulerAngles = euler;

		isChangedRotate = true;
	}

	private void OnDrop(GameObject obj) {

	}


	/// <summary>
	/// Returns world units per screen unit. A distance of 320 with a screen height of 640 gives 1.
	/// This needs sharedInstance to be set.
	/// </summary>
	public static float GetCameraScale() {
		return sharedInstance.distance / (MCCameraResizer2D.ScreenSize.y / 2);
	}

	public static void ResetCamInfo() {
		lastCam.Clear();
	}
}
