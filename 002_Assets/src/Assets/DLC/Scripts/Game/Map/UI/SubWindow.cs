/*
 * Base for map pop-up windows, kept as a single static instance. Awake keeps the first window and
 * adds a screen-sized collider, so any press closes it. Awake also turns camera control off until
 * OnGoGame turns it back on. Subclasses call GetWorldOffsetScreenPoint and CameraFocus each frame
 * to pan toward their object. bDestroy lets async asset callbacks tell that the window is already
 * gone.
 */
using UnityEngine;

public abstract class SubWindow : MonoBehaviour
{
	public	static	SubWindow	instance	= null;
	public			GameObject	playerinfoPrefab;
	private			UICamera	camGame;
	protected		bool		bDestroy;
	
	//------------------------------------------------------------------------
	// 解除ブランチ通知フラグ
	// [0]			既に解除条件を満たしている
	// [1]			まだ特定Mapアイテムがおかれていない
	// [2]			チケットが足りない
	//------------------------------------------------------------------------
	public	static	bool		UnlockBranch(int unlockFlag)
	{
		// 既に解除条件を満たしている
		if((unlockFlag & (1<<0)) != 0)
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
			return false;
		}
		// チケットが足りない
		else if((unlockFlag & (1<<2)) != 0)
		{
			// Ticket shortage is checked before the missing-item bit, so a flag of 6 (bits 1 and
			// 2) shows this market prompt; its yes button goes through the static instance.
			Talrora.PopUpWindowFactory.CreateYesNoLocalize(
				"MARKET_005",
				() => { instance.OnGoMarket(); },
				() => { return; }
			);
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
			return false;
		}
		// まだ特定Mapアイテムがおかれていない
		else if((unlockFlag & (1<<1)) != 0)
		{
			Talrora.PopUpWindowFactory.CreateOkLocalize("MARKET_004_2");
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
			return false;
		}
		// 解除
		else if(unlockFlag == 0)
		{
			// サウンド
			SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
			// Only a flag of exactly 0 unlocks; a value with only other bits set, such as 8, falls
			// through to the cancel below.
			return true;
		}
		// サウンド
		SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
		return false;
	}
	private	void	Awake()
	{
		bDestroy	= false;

		if(instance == null){ instance = this; }
		else			   { Destroy(gameObject); }

		// The collider spans the whole screen with zero depth, so a press anywhere reaches OnPress
		// and closes the window.
		var scrCol = gameObject.AddComponent<BoxCollider>();
		scrCol.size = new Vector3(
			MCCameraResizer2D.ScreenSize.x,
			MCCameraResizer2D.ScreenSize.y,
			0.0f
		);

		// Camera control stays off while the window is open; OnGoGame sets it back to true.
		CameraController.bFlag	= false;

		camGame = UICamera.FindCameraForLayer(9);
	}
	private	void	OnDestroy()
	{
		bDestroy = true;
		instance = null;
	}
	
	public void OnClose()
	{
		if(TutorialCompletion.PlayFlag())
			return;

		// サウンド
		SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
		OnGoGame();
	}

	public void OnGoGame()
	{
		Destroy(gameObject);
		CameraController.bFlag	= true;
		MainMenuController.ReturnMainMenu();
	}
	
	public void OnGoMarket()
	{
		Destroy(gameObject);
		Market.SelectTabTicket();
	}
	
	private void OnPress(bool bFlag)
	{
		OnClose();
	}
	public	void	OpenPlayerInfo()
	{
		if(playerinfoPrefab == null) return;
		GameObject	obj	= Instantiate(playerinfoPrefab) as GameObject;
		obj.transform.parent	= transform;
	}
	//待ち時間を時間分秒"HMS"の文字列にして返す
	public static string TimeToString(int time)
	{
		// For 3725 seconds this gives H=1, M=2, S=5, and so "01H02M05S"; zero parts are skipped,
		// so 3600 gives "01H" and 0 gives an empty string; hours are not capped, so 90000 gives
		// "25H".
		int		uTime_H		= time / 3600;
		int		uTime_M		= (time % 3600) / 60;
		int		uTime_S		= time % 60;
		string	uTime_Str	= string.Empty;
		if(uTime_H != 0)uTime_Str	= uTime_Str + uTime_H.ToString("D2")+"H";
		if(uTime_M != 0)uTime_Str	= uTime_Str + uTime_M.ToString("D2")+"M";
		if(uTime_S != 0)uTime_Str	= uTime_Str + uTime_S.ToString("D2")+"S";
		return uTime_Str;
	}
	public	Vector3	GetWorldOffsetScreenPoint(Vector3 basePos, Vector3 offsetPos)
	{
		// Projects the world point to screen pixels, shifts it by offsetPos and projects it back,
		// keeping the screen depth from the first projection.
		Vector3	vTgt	= camGame.cachedCamera.WorldToScreenPoint(basePos);
		vTgt -= offsetPos;
		return camGame.cachedCamera.ScreenToWorldPoint(vTgt);
	}
	public	void	CameraFocus(Vector3 pos)
	{
		Vector3	vMove	= pos - camGame.cachedCamera.transform.localPosition;
		// Moves a tenth of the remaining distance per call, so a target 100 units away is
		// approached by 10, then 9, then 8.1, never in one jump; z is left alone.
		vMove *= 0.1f;
		vMove.z	= 0;
		camGame.cachedCamera.transform.localPosition += vMove;
	}
}
