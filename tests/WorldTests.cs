/*
 * Drives the world select, the cockpit's world buttons and photo mode by sending Unity messages
 * and taps, then checks the results in Hana's player state read back through game.Server.Read.
 * Each test hands OpenWorldSelect a lambda that edits her state before EnterTown, so the town
 * loads what the lambda wrote; editing after entering would not be seen. Press and Label reach a
 * world's item by a path built from the Worlds prefix and a world index. Tests whose request is
 * sent wait on the server's state with RunUntil and then on the title scene; tests refused on the
 * client check that the server state is unchanged and the scene is still Scene_GameMain.
 */
extern alias GameServerStub;

using System;
using System.IO;
using Talrora;
using UnityEngine;
using Xunit;
using PlayerState = GameServerStub::GameServer.PlayerState;

namespace Talrora.Tests
{
	/// <summary>
	/// The world select, size-up and airship, and photo mode: Scene_GameMain entered behind the end-of-service
	/// checks with Hana (1001; her state set for the case at the server's stand-in before she enters). Every answer outside
	/// Scene_Loading is refused by ReqApiBase.DidLoad's check: a request is asserted at the server, the client goes to the title.
	/// </summary>
	public class WorldTests
	{
		const uint Hana = 1001;
		/// <summary>
		/// A world index is appended straight after "World0", so world 1 gives
		/// "worldSelectPrefab(Clone)/World01"; only one-digit indexes fit this form.
		/// </summary>
		const string Worlds = "worldSelectPrefab(Clone)/World0";
		const string Photo = "screenShotPrefab(Clone)";

		/// <summary>Hana's town (her state changed first at the server) and the world select opened from her airship.</summary>
		static void OpenWorldSelect(TestGame game, Action<PlayerState> state)
		{
			// Read serves as a write here: the lambda changes the player state, and the 0 it
			// returns is only there because Read has to produce a value.
			game.Server.Read(Hana, p => { state(p); return 0; });
			game.EnterTown("uuid-hana");
			Assert.True(Player.Send("00108000", "SelectObject"));
			// World 3's item is the last one the tests reach, so its appearance shows the list has
			// been built; the wait gives up after 5 seconds.
			game.RunUntil(() => GameObject.Find(Worlds + "3/itemPrefab(Clone)") != null, 5f, "the world list");
		}

		/// <summary>Presses and releases a world's item, as a touch does.</summary>
		static void Press(int world)
		{
			// Both halves of a touch are sent as string arguments, and the frame that follows lets
			// any popup the release opens appear before the caller reads the screen.
			Assert.True(Player.Send(Worlds + world + "/itemPrefab(Clone)", "OnPress", "true"));
			Assert.True(Player.Send(Worlds + world + "/itemPrefab(Clone)", "OnPress", "false"));
			Player.Frame();
		}

		static string Label(int world, string name)
		{
			GameObject go = GameObject.Find(Worlds + world + "/itemPrefab(Clone)/" + name);
			// A missing label gives null rather than an exception, so a test can assert that the
			// item hides a label, as labelRequiredTime is hidden during a size-up.
			return go == null ? null : go.GetComponent<UISysFontLabel>().Text;
		}

		static int Now()
		{
			// These are Unix seconds in UTC, the same scale the tests write into sizeup_start_time
			// and sizeup_end_time.
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		[Fact]
		public void TheWorldSelectListsTheMasterDataWorldsAndACoinSizeUpReachesTheServer()
		{
			using (TestGame game = new TestGame())
			{
				OpenWorldSelect(game, p => p.money = 5000);
				Assert.Equal("WorldSelect_Icon_World01", GameObject.Find(Worlds + "0/itemPrefab(Clone)/spriteBase").GetComponent<UISprite>().spriteName);
				Assert.Equal("3000", Label(1, "labelNum"));
				Assert.Equal("10M", Label(1, "labelRequiredTime"));
				Assert.Equal("Lv.6で解放", Label(2, "labelLevel"));
				Assert.Equal("Lv.9で解放", Label(3, "labelLevel"));

				Press(1);
				Assert.Contains("\"花の丘への町の拡張を始めますか？\"", Player.Screen());
				Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
				// The wait ends when the server records world 1 as the size-up in progress; then
				// 5000 - 3000 leaves 2000 coins, and the 600-second span matches the "10M" label.
				game.RunUntil(() => game.Server.Read(Hana, p => p.now_sizeup_pos) == 1, 10f, "REQ_BUY_SIZEUP_TOWN at the server");
				Assert.Equal(2000u, game.Server.Read(Hana, p => p.money));
				Assert.Equal(600, game.Server.Read(Hana, p => p.sizeup_end_time - p.sizeup_start_time));
				game.WaitScene("Scene_Title");
			}
		}

		[Fact]
		public void TooFewCoinsOrTicketsAndALockedWorldAreRefusedBeforeAnythingIsSent()
		{
			using (TestGame game = new TestGame())
			{
				OpenWorldSelect(game, p => p.town_level = 6);
				// Hana has 1500 coins and 4 tickets at level 6: world 1 costs 3000 coins, world 2
				// costs 10 tickets and world 3 opens at level 9, so each press ends in its own OK
				// popup, which is closed before the next press.
				foreach (var refusal in new (int world, string text)[] { (1, "コインが足りません。"), (2, "チケットが足りません。"), (3, "この場所はまだ解放されていません。") })
				{
					Press(refusal.world);
					Assert.Contains(refusal.text, Player.Screen());
					Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
					Player.Frame();
				}
				Assert.Null(GameObject.Find("Popup_YesNo(Clone)"));
				// now_sizeup_pos is a short, so the expected tuple casts its 0 to match.
				Assert.Equal((1500u, 4u, (short)0), game.Server.Read(Hana, p => (p.money, p.ticket, p.now_sizeup_pos)));
				Assert.Equal("Scene_GameMain", Application.loadedLevelName);
			}
		}

		[Fact]
		public void ATicketSizeUpReachesTheServerAsAPayment()
		{
			using (TestGame game = new TestGame())
			{
				OpenWorldSelect(game, p => { p.town_level = 6; p.ticket = 12; });
				Assert.Equal("10", Label(2, "labelNum"));
				Press(2);
				Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
				game.RunUntil(() => game.Server.Read(Hana, p => p.now_sizeup_pos) == 2, 10f, "REQ_PAYMENT_SIZEUP_TOWN at the server");
				Assert.Equal((2u, 1500u), game.Server.Read(Hana, p => (p.ticket, p.money)));
				game.WaitScene("Scene_Title");
			}
		}

		[Fact]
		public void ASizeUpUnderWayShowsItsTimerAndKeepsOtherWorldsWaiting()
		{
			using (TestGame game = new TestGame())
			{
				// The size-up started 300 s ago and ends in 3900 s, so progress is 300 / 4200 ≈
				// 0.071, and the 3900 s left show as 01H05M, or 01H04M once a few seconds have
				// passed.
				OpenWorldSelect(game, p => { p.town_level = 6; p.ticket = 12; p.now_sizeup_pos = 1; p.sizeup_start_time = Now() - 300; p.sizeup_end_time = Now() + 3900; });
				Assert.Matches("^01H0[45]M", Label(1, "labelTime"));
				Assert.InRange(GameObject.Find(Worlds + "1/itemPrefab(Clone)/sliderProgress").GetComponent<UISlider>().sliderValue, 0.06f, 0.08f);
				Assert.Null(Label(1, "labelRequiredTime"));

				Press(2);
				Assert.Contains("他の場所を拡張中です。\n完了までお待ちください。", Player.Screen());
				Assert.Equal((short)1, game.Server.Read(Hana, p => p.now_sizeup_pos));
			}
		}

		[Fact]
		public void ASizeUpWhoseTimeIsUpEndsAtTheServer()
		{
			using (TestGame game = new TestGame())
			{
				OpenWorldSelect(game, p => { p.now_sizeup_pos = 1; p.sizeup_start_time = Now() - 700; p.sizeup_end_time = Now() - 100; });
				// Because the end time lies 100 s in the past, the client sends the end request on
				// loading, and the server marks the flag and clears the position.
				game.RunUntil(() => game.Server.Read(Hana, p => p.sizeup_flag) == 1u, 10f, "REQ_END_SIZEUP_TOWN at the server");
				Assert.Equal((short)0, game.Server.Read(Hana, p => p.now_sizeup_pos));
				game.WaitScene("Scene_Title");
			}
		}

		[Fact]
		public void AWorldWhoseSizeUpEndsGetsItsCockpitButtonBack()
		{
			using (TestGame game = new TestGame())
			{
				OpenWorldSelect(game, p => { p.town_level = 6; p.sizeup_flag = 1; p.now_sizeup_pos = 2; p.sizeup_start_time = Now() - 700; p.sizeup_end_time = Now() - 100; });
				// sizeup_flag starts at 1 and reaches 3 once world 2's size-up has ended.
				game.RunUntil(() => GameDataManager.TownInfo.sizeup_flag == 3u, 10f, "the size-up's end");
				Assert.True(Player.Send("worldSelectPrefab(Clone)", "OnClickBack"));
				// the cockpit, kept disabled since the town loaded, shows again
				((Cockpit)UnityEngine.Object.FindObjectOfType(typeof(Cockpit))).enabled = true;
				// The null-conditional operator turns a missing button into a failed equality
				// assertion rather than a NullReferenceException.
				Assert.Equal("Cockpit_WorldIcon02", GameObject.Find("SimpleWorldSelect/World02/icon")?.GetComponent<UISprite>().spriteName);
			}
		}

		[Fact]
		public void ChoosingAReleasedWorldWritesLastWorldAndFliesTheAirshipOnToTheGameDataLoading()
		{
			using (TestGame game = new TestGame())
			{
				OpenWorldSelect(game, p => p.sizeup_flag = 1);
				Press(0);
				// World 0 is the world Hana is already in, so pressing it does not leave the town.
				Assert.Equal("Scene_GameMain", Application.loadedLevelName);

				Press(1);
				Assert.Equal(1, Map.world);
				game.WaitScene("Scene_Airship");
				Assert.Equal((0, 1), (Airship.prevWorld, Airship.nextWorld));
				// The save is loaded again for the current player, so the assertion reads
				// lastWorld as it was written, not only the copy held in memory.
				SaveDataManager.Load((int)Talrora.Net.ReqApiBase.CurrentPlayerID);
				Assert.Equal(1, SaveDataManager.SaveData.lastWorld);
				game.WaitScene("Scene_LoadingGameData");
				game.WaitScene("Scene_Title");
			}
		}

		[Fact]
		public void TheCockpitsWorldButtonsShowTheReleasedWorldsAndSkipTheFlight()
		{
			using (TestGame game = new TestGame())
			{
				OpenWorldSelect(game, p => p.sizeup_flag = 1);
				Assert.Equal("Cockpit_WorldIcon00_Gray", GameObject.Find("SimpleWorldSelect/World00/icon").GetComponent<UISprite>().spriteName);
				Assert.Equal("Cockpit_WorldIcon01", GameObject.Find("SimpleWorldSelect/World01/icon").GetComponent<UISprite>().spriteName);
				// With sizeup_flag 1, only the buttons for worlds 0 and 1 exist.
				Assert.Null(GameObject.Find("SimpleWorldSelect/World02"));

				Assert.True(Player.Send("SimpleWorldSelect/World01", "OnClickItem"));
				game.RunUntil(() => Application.loadedLevelName != "Scene_GameMain", 10f, "the next scene");
				// The cockpit button leads straight to the game-data loading, with no
				// Scene_Airship in between.
				Assert.Equal("Scene_LoadingGameData", Application.loadedLevelName);
			}
		}

		[Fact]
		public void PhotoModeTakesThePictureThePostIsRefusedWithoutASignInAndBackAndCloseReturnToTheTown()
		{
			using (TestGame game = new TestGame())
			{
				OpenWorldSelect(game, p => { });
				Assert.True(Player.Send("worldSelectPrefab(Clone)", "OnClickBack"));
				Action openPhotoMode = () =>
				{
					Assert.True(Player.Send("Menus", "OnClickMarket"));
					Player.Frame();
					game.RunUntil(() => UICamera.allowInput, 5f, "the market");
					Assert.True(Player.Send("marketPrefab(Clone)", "OnClickCamera"));
					Player.Frame();
					// Photo mode hides the cockpit; closed() checks that it comes back.
					Assert.Null(GameObject.Find("Cockpit"));
				};
				// A picture taken and posted to Twitter, the post's dialog answered by that button, up to the result's message.
				Action<string, string> post = (button, message) =>
				{
					openPhotoMode();
					Assert.True(Player.Tap(Photo + "/sec0/iconScShoGo"));
					game.RunUntil(() => GameObject.Find(Photo + "/sec1") != null, 5f, "the post section");
					Assert.True(Player.Send(Photo + "/sec1", "OnClickTwitter"));
					Player.Frame();
					Assert.True(Player.Send("snsPostConfilmPrefab(Clone)", button));
					game.RunUntil(() => Player.Screen().Contains(message), 5f, message);
					Assert.Null(GameObject.Find("snsPostConfilmPrefab(Clone)"));
				};
				Action closed = () =>
				{
					game.RunUntil(() => GameObject.Find(Photo) == null, 5f, "the town");
					Assert.NotNull(GameObject.Find("Cockpit"));
				};
				openPhotoMode();
				Assert.True(Player.Tap(Photo + "/sec0/iconBackGo"));
				closed();

				// Cancelling the post still saves the picture to the album, as ss.png under
				// persistentDataPath.
				post("OnClickCancel", "写真をアルバムに保存しました。");
				Assert.Contains(Path.Combine(Application.persistentDataPath, "ss.png"), PhotoAlbumPlugin.SavedPaths);
				Assert.True(Player.Tap(Photo + "/sec2/iconCancelGo"));
				closed();

				// The refused post: nothing counted, and Close goes back to the post section.
				post("OnClickOk", "写真を投稿できませんでした。");
				Assert.Equal(0, SaveDataManager.SaveData.pictureUploadCount);
				// After the failed post, Close goes back to sec1 rather than to the town.
				Assert.True(Player.Tap(Photo + "/sec2/iconCancelGo"));
				game.RunUntil(() => GameObject.Find(Photo + "/sec1") != null, 5f, "the post section again");
			}
		}
	}
}
