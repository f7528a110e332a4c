/*
 * Prepares and starts a match-3 round: loads the minigame's item list into GameData, starts the
 * minigame on the server, then fades out and pushes the main scene. When Start finds the same
 * GameData instance it last started, it fades back to Scene_GameMain instead.
 */
using UnityEngine;
using System.Collections;
using Talrora;
using Talrora.Net;
using Talrora.Net.Cache;

/// <summary>
/// Scene_Match3_Title のルート: ミニゲームのアイテムを取得して GameData に渡し、ゲームを開始して Scene_Match3_Main を積む。
/// リザルトから戻ってきたら町へ帰る
/// </summary>
public class Match3_Title : MonoBehaviour
{
	/// <summary>開始したゲームのデータ (町から来るたびに MapObject が GameData を作り直す)</summary>
	private static Match3.GameData startedGame = null;

	private void Start()
	{
		Fade.SharedInstance.In(0.5f);
		StartCoroutine(GameStart());
	}

	private IEnumerator GameStart()
	{
		// Equal references mean this scene is reopened after a finished game, not entered fresh.
		if (startedGame == Match3.GameData.SharedInstance)
		{
			UICamera.allowInput = false;
			Fade.SharedInstance.Out(0.5f, () =>
			{
				TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_GameMain");
			});
			yield break;
		}
		startedGame = Match3.GameData.SharedInstance;
		UICamera.allowInput = true;

		ReqGetMinigameItemList reqItem = TalroraNetCommand.REQ_GET_MINIGAME_ITEM_LIST.ToRequest() as ReqGetMinigameItemList;
		reqItem.minigame_id = Match3.GameData.MinigameId;
		yield return StartCoroutine(Connect(reqItem));
		// On error the coroutine stops here with input still enabled and no scene change.
		if (reqItem.IsError)
		{
			yield break;
		}
		Match3.GameData.InitItemInfo(TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_minigame_item_list) as roc_minigame_item_list);

		ReqMinigameStart reqStart = TalroraNetCommand.REQ_MINIGAME_START.ToRequest() as ReqMinigameStart;
		reqStart.minigame_id = Match3.GameData.MinigameId;
		yield return StartCoroutine(Connect(reqStart));
		if (reqStart.IsError)
		{
			yield break;
		}
		GameDataManager.UpdateMinigameInfo();

		// Input stays off through the fade so no tap lands before the push.
		UICamera.allowInput = false;
		Fade.SharedInstance.Out(0.5f, () =>
		{
			TalroraApp.SharedInstance.SceneManager.PushScene("Scene_Match3_Main");
		});
	}

	private IEnumerator Connect(ReqApiBase req)
	{
		// Polls each frame until the request finishes; callers then check IsError.
		req.Connect(null, 1000);
		while (req.IsConnecting)
		{
			yield return null;
		}
	}
}
