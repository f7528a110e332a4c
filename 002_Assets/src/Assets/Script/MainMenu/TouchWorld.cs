/*
 * Interprets presses on the world map as gestures. A tap selects the touched map object, and a
 * press held over 0.7 seconds without dragging picks the object up and opens the put menu. Gesture
 * state lives in touchFlag bits set by OnPress and OnDrag and read in LateUpdate. Awake sets
 * IsTouchEnabled false, so gestures are ignored until it is set true.
 */
using UnityEngine;
using Talrora;

public class TouchWorld : MonoBehaviour
{
	public bool IsTouchEnabled { get; set; }

	private void Awake()
	{
		this.IsTouchEnabled = false;
		TouchWorld.SharedInstance = this;
	}

	private void OnDestroy()
	{
		TouchWorld.SharedInstance = null;
	}

	// Use this for initialization
	void Start ()
	{
		this.touchSec = 0;
		this.gameCamera = UICamera.FindCameraForLayer(9).cachedCamera;

		this.menuObject = GameObject.Find("Menus");
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		// While disabled, gesture state is discarded, so a press begun before disabling cannot
		// complete later.
		if (!IsTouchEnabled)
		{
			this.touchFlag = 0;
			this.touchSec = 0;
			return;
		}

		// Hold time only builds while the flag is exactly 1: pressed, not released and not
		// dragged.
		if (this.touchFlag == 1)
		{
			this.touchSec += Time.deltaTime;
			if (this.touchSec > 0.7f)
			{
				this.touchFlag |= 8;
			}
		}
		else
		{
			this.touchSec = 0;
		}

		this.TouchProc();
		
		// After a long press fires (flag 9), bit 16 turns it into 25, so TouchProc acts on it only
		// once; the release then clears everything.
		if ((this.touchFlag & 2) != 0)
		{
			this.touchFlag = 0;
		}
		else if ((this.touchFlag & 8) != 0)
		{
			this.touchFlag |= 16;
		}
	}
	
	private void TouchProc()
	{
		if (this.touchFlag == 3)
		{
			MapObject mo = Map.GetMapObjectFromDistance(new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, 0));
			if (mo)
			{
				mo.SelectObject();
			}
			return;
		}

		// 9 means pressed plus the long-press bit, with no drag and no release.
		if (this.touchFlag == 9)
		{
			// チュートリアルの場合、オブジェクトの移動を無効にする
			if( TutorialCompletion.PlayFlag() )
			{
				return;
			}

			MapObject mo = Map.GetMapObjectFromDistance(new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, 0));
			if (mo)
			{
				SoundPlayer.PlaySE(SoundPlayer.SE.Select0);
				PutMenuController.SetMoveMapObject(mo.putData);
				
				MainMenuController ctrler = this.menuObject.GetComponent<MainMenuController>();
				ctrler.GoPutMenu(null);
			}
		}
	}

	private Map.Grid GetTouchGrid()
	{
		// Projects the last touch through the game camera at depth 10, then into the map root's
		// local space, before converting it to a grid cell.
		Vector3 touchPos = this.gameCamera.ScreenToWorldPoint(new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, 10));
		Vector3 screenPos = Map.GetRoot().transform.worldToLocalMatrix.MultiplyPoint3x4(touchPos);

		Map.Grid grid;
		Map.WorldToGrid(screenPos, out grid);
		return grid;
	}

    void OnDrag (Vector2 delta)
    {
        this.touchFlag |= 4;
    }

    void OnPress (bool isPressed)
    {
		if (isPressed)
		{
			this.touchFlag |= 1;
		}
		else
		{
			this.touchFlag |= 2;
		}
	}

	private int touchFlag;
	private Camera gameCamera;

	private GameObject menuObject;
	private float touchSec;

	public static TouchWorld SharedInstance { get; private set; }
}
