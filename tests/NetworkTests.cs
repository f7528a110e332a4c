/*
 * Drives the client's request pipeline from end to end against the test server behind game.Server,
 * which is compiled in under the GameServerStub alias. Online readies a game held in Scene_Loading
 * with the version file fetched and the net cache cleared. Login then sets
 * ReqApiBase.CurrentPlayerID, and later requests and the queue check rely on it. Tests send
 * requests through Send or Connect and pump frames with RunUntil. They then compare the blocks the
 * client cached with the player state read through Server.Read, and follow each error path through
 * the pop-up it raises and a tap on its button. The offline-queue tests share
 * QueueMoveWhileDownAndQuit and SavedQueue, and the save-data test resets SaveDataManager's
 * statics by reflection.
 */
extern alias GameServerStub;

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using MeldavelMC.Unity;
using MeldavelMC.Unity.IO;
using MsgPack;
using Talrora.Net;
using Talrora.Net.Cache;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// Requests through TalroraRequestManager and MCNetManager to the server's stand-in, server time
	/// and the offline request queue, the local save data.
	/// Requests are sent from Scene_Loading held before its Start, as Loading sends its own: answered in any later scene,
	/// ReqApiBase.DidLoad's end-of-service check turns them into errors (see EndedServiceTurnsAnswersIntoErrors).
	/// </summary>
	public class NetworkTests
	{
		/// <summary>
		/// Player id of the "uuid-hana" account at the test server: Server.Read(Hana, ...) reads
		/// her state, and the saved queue's entry must carry this id.
		/// </summary>
		private const uint Hana = 1001;
		/// <summary>
		/// Its upper 16 bits are 0x10 (0x100001 &gt;&gt; 16 = 0x10), so it is one of the templates
		/// counted as object-list entries in the first test.
		/// </summary>
		private const uint Decoration = 0x100001;

		/// <summary>Boot, Scene_Loading held before its Start, the version file in (as Loading.DownloadAll fetches it).</summary>
		private static TestGame Online(TestGame game = null)
		{
			// Reuses the given game, so the restart in the queue tests keeps the data folder where
			// the first run wrote async.dat.
			game = game ?? new TestGame();
			game.ToLoadingBehindCheck();
			// Clears the player id and the cached results, so nothing from an earlier login leaks
			// into this one; Login sets them again.
			ReqApiBase.CurrentPlayerID = 0;
			TalroraNetCache.SharedInstance.Clear();
			VersionManager vm = TalroraApp.SharedInstance.VersionManager;
			vm.DownloadVersionFile(null);
			// RunUntil pumps frames until the condition holds or 10 seconds pass, and its last
			// argument names what was awaited.
			game.RunUntil(() => !vm.IsConnecting, 10f, "the version file");
			return game;
		}

		/// <summary>Logs in as Title.Login does.</summary>
		private static void Login(TestGame game, string uuid)
		{
			ReqApiBase req = ReqLoginHelper.LoginByGidUuid(string.Empty, uuid);
			game.RunUntil(() => !req.IsConnecting, 10f, "login");
			Assert.False(req.IsError);
			// Later requests and CheckPlayerIdAsyncReq read the current player from here, so it is
			// copied from the login's cached result.
			ReqApiBase.CurrentPlayerID = TalroraNetCache.SharedInstance.ResultBase.PlayerID;
		}

		/// <summary>
		/// Connects with no callback, so an error here only shows in IsError; returns the same
		/// request for its Response.
		/// </summary>
		private static T Send<T>(TestGame game, T req) where T : ReqApiBase
		{
			req.Connect();
			game.RunUntil(() => !req.IsConnecting, 10f, req.Command.ToString());
			return req;
		}

		/// <summary>The answer's block of that class, which TalroraNetCache holds too (ServerClassCode is linked into the
		/// server's stand-in as well, so the tests don't name it).</summary>
		private static T Block<T>(TalroraNetResponse response) where T : class
		{
			var pair = response.ResultFull.First(p => p.Value is T);
			// Throws if no block of type T came back; Assert.Same also proves the cache holds that
			// very object under the same key.
			Assert.Same(pair.Value, TalroraNetCache.SharedInstance.Get(pair.Key));
			return (T)pair.Value;
		}

		private static T WaitPopUp<T>(TestGame game) where T : MonoBehaviour
		{
			// The object is looked up a second time because RunUntil's condition only answers true
			// or false.
			game.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(T)) != null, 10f, typeof(T).Name);
			return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
		}

		private static ReqBuyObject Buy(uint templateId, int itemIndex)
		{
			// ToRequest builds the request object for the command; the cast throws if that command
			// maps to another request type.
			var req = (ReqBuyObject)TalroraNetCommand.REQ_BUY_OBJECT.ToRequest();
			req.item_template_id = templateId;
			req.item_index_x_y = itemIndex;
			req.time = (uint)MCSystem.GetUnixTimeServerTime();
			return req;
		}

		private static ReqMoveObject Move(uint templateId, int from, int to)
		{
			var req = (ReqMoveObject)TalroraNetCommand.REQ_MOVE_OBJECT.ToRequest();
			req.item_template_id = templateId;
			req.old_item_index_x_y = from;
			req.new_item_index_x_y = to;
			req.time = (uint)MCSystem.GetUnixTimeServerTime();
			return req;
		}

		[Fact]
		public void AListAChangeAndARefusalComeBackParsedAndCached()
		{
			using (TestGame game = Online())
			{
				Login(game, "uuid-hana");
				// The server-side count takes objects whose template prefix is 0x10 or 0x13
				// (0x100001 counts, 0x200001 does not) and must match the length of the list the
				// client received.
				roc_object_list list = Block<roc_object_list>(Send(game, TalroraNetCommand.REQ_GET_OBJECT_LIST.ToRequest()).Response);
				Assert.Equal(game.Server.Read(Hana, p => p.objects.Count(o => o.item_template_id >> 16 == 0x10 || o.item_template_id >> 16 == 0x13)), list.roc_object_info.Length);

				uint money = game.Server.Read(Hana, p => p.money);
				// Price of Decoration, read from the tm_npc_shop_list master row through the
				// alias, since the tests don't name the server's classes.
				uint price = (uint)GameServerStub::GameServer.Master.Field(game.Server.Master.Row("tm_npc_shop_list", "item_template_id", Decoration), "price");
				ReqBuyObject buy = Send(game, Buy(Decoration, 0xA00A));
				Assert.False(buy.IsError);
				Assert.Equal(money - price, Block<roc_player_info>(buy.Response).money);
				Assert.Equal(money - price, game.Server.Read(Hana, p => p.money));
				// One buy answer carries both the player info and the updated object list, which
				// has exactly one entry more.
				Assert.Equal(list.roc_object_info.Length + 1, Block<roc_object_list>(buy.Response).roc_object_info.Length);

				// The lambda assigns rather than reads, leaving Hana one coin short of the price
				// for the second buy.
				game.Server.Read(Hana, p => p.money = price - 1);
				bool? error = null;
				ReqBuyObject refused = Buy(Decoration, 0xA00B);
				// The callback only records isError; the asserts below show that it runs after the
				// error pop-up's OK is tapped, not before.
				refused.Connect((bool isError, TalroraNetResponse res) => error = isError);
				PopUpWindowOk popUp = WaitPopUp<PopUpWindowOk>(game);
				// The pop-up text ends with the refusal's code in parentheses.
				Assert.EndsWith("(8F)", popUp.Message.Text);
				Assert.Null(error);
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				Assert.True(error);
				Assert.Equal("E_NOT_ENOUGH_MONEY", refused.Response.ResultCode.ToString());
				// The refused buy placed nothing at the second index on the server.
				Assert.Null(game.Server.Read(Hana, p => p.ObjectAt(0xA00B)));
			}
		}

		[Fact]
		public void AStaleSessionIsRefusedAndTheClientStartsAgainFromBoot()
		{
			using (TestGame game = Online())
			{
				Login(game, "uuid-hana");
				string session = TalroraNetCache.SharedInstance.ResultBase.NewSessionID;
				// Hana logs in on another device: the server's session id changes, the client still signs with the old one.
				string form = "uuid=uuid-hana";
				// Logging in again directly at the server gives it a new session id, while the
				// client's cache keeps the old one, as checked below.
				game.Server.Api("login_player_gid_uuid", form + "&secret_key=" + GameServerStub::GameServer.Server.SecretKey(form, "0"));

				ReqApiBase req = TalroraNetCommand.REQ_GET_OBJECT_LIST.ToRequest();
				req.Connect();
				PopUpWindowOk popUp = WaitPopUp<PopUpWindowOk>(game);
				Assert.EndsWith("(82)", popUp.Message.Text);
				Assert.Equal("E_SECRET_KEY_MISMATCH", req.Response.ResultCode.ToString());
				Assert.Equal(session, TalroraNetCache.SharedInstance.ResultBase.NewSessionID);
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				// Tapping OK on the mismatch sends the client back to Scene_Boot within 5 seconds.
				game.WaitScene("Scene_Boot", 5f);
			}
		}

		[Fact]
		public void AServerThatIsDownGivesTheConnectionErrorAndTheRetryResends()
		{
			using (TestGame game = Online())
			{
				Login(game, "uuid-hana");
				// From here the test server fails every request, so the client gets a connection
				// error rather than a result code.
				game.Server.Down = true;

				bool? error = null;
				ReqApiBase failed = TalroraNetCommand.REQ_GET_OBJECT_LIST.ToRequest();
				failed.Connect((bool isError, TalroraNetResponse res) => error = isError);
				PopUpWindowOk popUp = WaitPopUp<PopUpWindowOk>(game);
				Assert.Equal("通信エラーが発生しました。", popUp.Message.Text);
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				Assert.True(error);
				Assert.True(failed.IsError);

				ReqApiBase retried = TalroraNetCommand.REQ_GET_OBJECT_LIST.ToRequest();
				// With IsRetry the failure asks Yes/No instead of OK; the server comes back up
				// before Yes is tapped, so the resend succeeds.
				retried.IsRetry = true;
				retried.Connect((bool isError, TalroraNetResponse res) => error = isError);
				PopUpWindowYesNo ask = WaitPopUp<PopUpWindowYesNo>(game);
				Assert.Equal("データが見つかりませんでした。", ask.Message.Text);
				game.Server.Down = false;
				Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
				game.RunUntil(() => error == false, 10f, "the resent request");
				Assert.NotEmpty(Block<roc_object_list>(retried.Response).roc_object_info);
			}
		}

		[Fact]
		public void EndedServiceTurnsAnswersIntoErrors()
		{
			using (TestGame game = Online())
			{
				Login(game, "uuid-hana");
				// Leaves Scene_Loading so the answer arrives in a later scene, where
				// ReqApiBase.DidLoad's end-of-service check applies.
				TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Title");
				game.WaitScene("Scene_Title");
				bool? error = null;
				ReqApiBase req = TalroraNetCommand.REQ_GET_OBJECT_LIST.ToRequest();
				// Keeps only the first reported value, so a later callback can't overwrite it.
				req.Connect((bool isError, TalroraNetResponse res) => error = error ?? isError);
				game.RunUntil(() => error != null, 10f, "the answer");
				Assert.True(error);
				// The refused answer leaves UI input blocked.
				Assert.False(UICamera.allowInput);
			}
		}

		[Fact]
		public void ServerTimeAndAQueueSavedWhileTheServerIsDownIsSentLater()
		{
			using (TestGame game = Online())
			{
				Login(game, "uuid-hana");
				// Skews the gap by an hour; FixServerTime must bring it back to within 2 seconds
				// of the server.
				MCSystem.ServerTimeGap = 3600;
				bool fixedTime = false;
				TalroraRequestManager.SharedInstance.FixServerTime(() => fixedTime = true);
				game.RunUntil(() => fixedTime, 10f, "FixServerTime");
				Assert.InRange(MCSystem.ServerTimeGap, -2, 2);

				int from = QueueMoveWhileDownAndQuit(game);
				Online(game);
				Login(game, "uuid-hana");
				// Order matters: load async.dat, keep only entries for Hana, then force sending;
				// the wait ends when no request runs and the decoration sits at 0xA00A.
				Assert.True(TalroraRequestManager.SharedInstance.LoadAsyncQueue());
				TalroraRequestManager.SharedInstance.CheckPlayerIdAsyncReq(Hana);
				TalroraRequestManager.SharedInstance.ForceRequestAsync();
				game.RunUntil(() => !TalroraRequestManager.SharedInstance.IsRequest && game.Server.Read(Hana, p => p.ObjectAt(0xA00A)) != null, 10f, "the queued move");
				Assert.Null(game.Server.Read(Hana, p => p.ObjectAt(from)));
			}
		}

		[Fact]
		public void AQueueSavedForAnotherPlayerIsDropped()
		{
			using (TestGame game = Online())
			{
				Login(game, "uuid-hana");
				QueueMoveWhileDownAndQuit(game);
				Online(game);
				Login(game, "uuid-ren");
				// Set again because this run's manager starts fresh; Player.Pause below rewrites
				// async.dat from the filtered queue.
				TalroraRequestManager.SharedInstance.IsAsyncQueueSavable = true;
				Assert.True(TalroraRequestManager.SharedInstance.LoadAsyncQueue());
				// Ren's id differs from the id stored with Hana's entry, so the entry is dropped
				// and the rewritten file holds none.
				TalroraRequestManager.SharedInstance.CheckPlayerIdAsyncReq(ReqApiBase.CurrentPlayerID);
				Player.Pause(true);
				Assert.Empty(SavedQueue());
			}
		}

		/// <summary>Hana's move of a decoration to 0xA00A is sent while the server is down; the game is sent to the background
		/// (async.dat written) and ends there; the server comes back up. Answers where the decoration was.</summary>
		private static int QueueMoveWhileDownAndQuit(TestGame game)
		{
			// Records where the decoration stands before the move, so the caller can check that
			// spot is emptied.
			int from = game.Server.Read(Hana, p => p.objects.First(o => o.item_template_id == Decoration).item_index_x_y);
			TalroraRequestManager.SharedInstance.IsAsyncQueueSavable = true;
			game.Server.Down = true;
			bool? error = null;
			Move(Decoration, from, 0xA00A).Connect((bool isError, TalroraNetResponse res) => error = isError);
			game.RunUntil(() => error != null, 10f, "the failed move");
			Assert.True(error);
			// With the queue savable, the failed move reports its error to the callback without
			// raising a PopUpWindowOk.
			Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(PopUpWindowOk)));

			// Sending the game to the background writes async.dat; the first entry is the command
			// and the second the packed request, whose element [1] is the player id.
			Player.Pause(true);
			object[] saved = SavedQueue();
			Assert.Equal((int)TalroraNetCommand.REQ_MOVE_OBJECT, Convert.ToInt32(saved[0]));
			Assert.Equal(Hana, Convert.ToUInt32(((object[])saved[1])[1]));

			// Ends this run before the server comes back, so the move is only ever sent from the
			// saved file.
			Player.Reset();
			game.Server.Down = false;
			return from;
		}

		/// <summary>async.dat as TalroraRequestManager.SaveAsyncQueue writes it: [command, packed request, ...].</summary>
		private static object[] SavedQueue()
		{
			// The file's name is the MD5 hash of "async.dat", under the caches folder.
			string path = MCSystem.CachesDirectoryPath + "/" + MD5Hash.ComputeHash("async.dat");
			// DES-decrypts with the UTF-8 bytes of ClientDefine.AsyncReqKey, then unpacks the
			// MessagePack data into boxed objects.
			byte[] plain = DesCrypt.Decrypt(Encoding.UTF8.GetBytes(ClientDefine.AsyncReqKey), File.ReadAllBytes(path));
			return (object[])new BoxingPacker().Unpack(plain);
		}

		/// <summary>SaveDataManager as a new run of the app finds it (nothing loaded, the save folder under this run's data
		/// folder): its static constructor keeps the first data folder it saw, and each TestGame has its own.</summary>
		private static void FreshSaveDataManager()
		{
			string dir = MCSystem.PermanentDirectoryPath + "/" + MD5Hash.ComputeHash("savedata");
			Directory.CreateDirectory(dir);
			// Reflection writes the private statics dir and bLoaded, so Init and Load act as on a
			// first run; renaming those fields breaks this.
			typeof(SaveDataManager).GetField("dir", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dir);
			typeof(SaveDataManager).GetField("bLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		}

		[Fact]
		public void SaveDataAndItsListsComeBackForTheirPlayerOnly()
		{
			using (TestGame game = new TestGame())
			{
				FreshSaveDataManager();
				// Player 1001's data is filled in across each list the save covers, then written
				// by Save.
				SaveDataManager.Init(1001);
				SaveData data = SaveDataManager.SaveData;
				data.lastWorld = 2;
				data.friendVisit.Add(1002);
				data.charaList.AddTapCount(0x200001);
				data.gachaList.SetIds(new uint[] { 7, 8 });
				data.questList.SetShowProduction(3);
				data.presentLog.AddPresentLog(1002, 1700000000, "Ren", 1, 100, 5, 0x100001, 1);
				data.match3.IsFinishedTutorial = true;
				Assert.True(SaveDataManager.Save());

				// Switching to player 1002 before loading 1001 shows that Load reads from disk
				// rather than returning what is already in memory.
				SaveDataManager.Init(1002);
				Assert.True(SaveDataManager.Load(1001));
				data = SaveDataManager.SaveData;
				Assert.Equal(2, data.lastWorld);
				Assert.True(data.friendVisit.IsVisit(1002));
				Assert.Equal(1, data.charaList.GetTapCount(0x200001));
				Assert.Equal(new uint[] { 7, 8 }, data.gachaList.GetIds());
				Assert.True(data.questList.IsShowProduction(3));
				Assert.Equal("Ren", data.presentLog.GetItem(0).target_name);
				Assert.True(data.match3.IsFinishedTutorial);

				// Nothing was saved for 1003, so Load reports false.
				Assert.False(SaveDataManager.Load(1003));
				// Resets again so later tests don't inherit this run's folder or loaded state.
				FreshSaveDataManager();
			}
		}
	}
}
