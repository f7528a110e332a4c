extern alias GameServerStub;

using System.Reflection;
using MeldavelMC.Unity;
using Talrora.Net;
using Talrora.Net.Cache;
using UnityEngine;

namespace Talrora.Tests
{
	/// <summary>
	/// Starting at a later scene, behind the end-of-service check (ReqApiBase.DidLoad refuses every answer outside
	/// Scene_Loading, and stays in force): the player's answers come from the server's stand-in and go through the client's
	/// own TalroraNetResponse into its cache, then the game data and map-object lists load as Title and Loading_GameData
	/// load them, and the scene loads. Every request the scene sends afterwards meets the check.
	/// </summary>
	public static class GameDataSetup
	{
		public static void EnterWithGameData(this TestGame game, string uuid, string scene = "Scene_GameMain")
		{
			// The download comes first so the check is already in force; everything up to the
			// scene change fills the client's cache by hand, without sending a request.
			game.DownloadBehindCheck();
			KeyChainBinding.SetItem(ClientDefine.UuidKey, uuid);

			ReqLoginPlayerGidUuid login = (ReqLoginPlayerGidUuid)TalroraNetCommand.REQ_LOGIN_PLAYER_GID_UUID.ToRequest();
			login.gid = string.Empty;
			login.uuid = uuid;
			login.language = Application.systemLanguage.ToString();
			login.device = iPhone.generation.ToString();
			// The login is signed with session "0". Each later answer is signed with the session
			// id the previous answer left in the cache.
			TalroraNetResponse answer = Answer(game, login, "0");
			// This must be set before any further request. Answer copies CurrentPlayerID into
			// every request's player_id, and the save data below is keyed by it.
			ReqApiBase.CurrentPlayerID = answer.ResultBase.PlayerID;
			GameDataManager.SetLoginPlayer(answer.Result[ServerClassCode.roc_login_player] as roc_login_player);
			// This is the server's clock minus the local one. For example, a server time of 1000
			// with a local time of 990 gives a gap of 10.
			MCSystem.ServerTimeGap = GameDataManager.LoginPlayer.server_time - (long)MCSystem.GetUnixTimeNow();
			SaveDataManager.Load((int)ReqApiBase.CurrentPlayerID);
			Map.world = SaveDataManager.SaveData.lastWorld;

			GameObject helper = new GameObject("RequestHelper");
			// The private commands array is read by reflection, so the answers fetched are exactly
			// the requests the client's RequestHelper would send.
			FieldInfo commands = typeof(RequestHelper).GetField("commands", BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (TalroraNetCommand command in (TalroraNetCommand[])commands.GetValue(helper.AddComponent<RequestHelper>()))
			{
				// The session id is read again on each pass, so every request carries the id from
				// the answer before it.
				Answer(game, command.ToRequest(), TalroraNetCache.SharedInstance.ResultBase.NewSessionID);
			}
			// The helper has served only to read its array; nothing on it needs to run.
			Object.Destroy(helper);
			// These run only after every answer is in the cache, in the order Title and
			// Loading_GameData use.
			GameDataManager.Init();
			MapObjectPutList.Init();
			MapObjectPutList.Load();
			MapObjectWarehouseList.Load();

			TalroraApp.SharedInstance.SceneManager.GoToScene(scene);
			game.WaitScene(scene);
		}

		/// <summary>The player's town with the story chapters (main quest, match-3 intro) already seen on this device; the cockpit
		/// stays disabled before its Start (its update-flag request would meet the check and end the scene); runs until the town's objects are loaded.</summary>
		public static void EnterTown(this TestGame game, string uuid)
		{
			game.EnterTownScene(uuid);
			bool loaded = false;
			GameMainManager.SharedInstance.ObjectLoadedEvent += () => loaded = true;
			game.RunUntil(() => loaded && UICamera.allowInput, 30f, "the town's objects");
		}

		/// <summary>EnterTown's scene as it loads, before its objects are loaded (an object may send a request as it loads).</summary>
		public static void EnterTownScene(this TestGame game, string uuid)
		{
			game.EnterWithGameData(uuid, "Scene_GameMain");
			SaveDataManager.SaveData.questList.SetShowProduction(GameDataManager.QuestList.GetMainQuestId());
			// 80 * 0x10000 is 0x500000, which is 5242880.
			SaveDataManager.SaveData.questList.SetShowProduction(80 * 0x10000);
			((Cockpit)Object.FindObjectOfType(typeof(Cockpit))).enabled = false;
		}

		/// <summary>The server's answer to that request, signed as the client signs it, read by the client's TalroraNetResponse.</summary>
		public static TalroraNetResponse Answer(TestGame game, ReqApiBase request, string sessionId)
		{
			request.player_id = ReqApiBase.CurrentPlayerID;
			// The two versions are joined as text with no separator, so 10 and 3 give "103".
			request.app_version_id = ClientVersion.CurrentVersion.ToString() + ClientVersion.iOSVersion.ToString();
			string post = request.ToPostData();
			// The secret key is computed over the exact post text and the session id, then
			// appended after it.
			byte[] bytes = game.Server.Api(request.ApiName, post + "&secret_key=" + GameServerStub::GameServer.Server.SecretKey(post, sessionId));
			return new TalroraNetResponse(request.Command, bytes);
		}
	}
}
