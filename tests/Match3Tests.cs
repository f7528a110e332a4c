extern alias GameServerStub;

using System.Collections.Generic;
using System.Linq;
using Talrora.Net;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// The match-3 minigame and the drop controller's board rules.
	/// </summary>
	public class Match3Tests
	{
		/// <summary>
		/// The town's building for this minigame is the map object 00160000, and the server is sent
		/// the same id in decimal, 1441792.
		/// </summary>
		const uint MinigameId = 0x160000;

		/// <summary>Scene_Match3_Main for that seeded player, from the town with its game data, the server's answers to the minigame's
		/// item list and start in the cache and Match3.GameData set as MapObject and Scene_Match3_Title set it; runs to the game's main state.</summary>
		static void StartMain(TestGame game, string uuid = "uuid-mio")
		{
			game.EnterWithGameData(uuid);
			// Destroy comes before the id and the item info are set, so those two are what the
			// main scene reads.
			Match3.GameData.Destroy();
			Match3.GameData.MinigameId = MinigameId;
			ReqGetMinigameItemList items = (ReqGetMinigameItemList)TalroraNetCommand.REQ_GET_MINIGAME_ITEM_LIST.ToRequest();
			items.minigame_id = MinigameId;
			// Only the roc_minigame_item_list block of the item list's answer goes into
			// InitItemInfo.
			Match3.GameData.InitItemInfo(GameDataSetup.Answer(game, items, SessionId()).Result[ServerClassCode.roc_minigame_item_list] as roc_minigame_item_list);
			ReqMinigameStart start = (ReqMinigameStart)TalroraNetCommand.REQ_MINIGAME_START.ToRequest();
			start.minigame_id = MinigameId;
			// The start's answer is wanted only in the cache, where UpdateMinigameInfo picks it
			// up.
			GameDataSetup.Answer(game, start, SessionId());
			GameDataManager.UpdateMinigameInfo();
			TalroraApp.SharedInstance.SceneManager.PushScene("Scene_Match3_Main");
			// a first play shows three tutorial pages (unless this save data has seen them), each closed with its OK
			GameObject page = null;
			// Each pass closes at most one page. The loop ends on the main state, whether the save
			// data showed three pages or none, and each wait has its own 30 seconds.
			while (Match3_Main.SharedInstance == null || Match3_Main.SharedInstance.GameState != Match3_Main.State.GameMain)
			{
				// page is set on every check, so when the wait ends on the main state page is null
				// and nothing is tapped.
				game.RunUntil(() => (page = Enumerable.Range(1, 3).Select(i => GameObject.Find("tutorial0" + i + "Prefab(Clone)")).FirstOrDefault(g => g != null)) != null
					|| Match3_Main.SharedInstance?.GameState == Match3_Main.State.GameMain, 30f, "the board");
				if (page != null)
				{
					Assert.True(Player.Send(page.name, "OnClickOk"));
					// The frame lets the closed page go, so the next search can't find it again.
					Player.Frame();
				}
			}
			Assert.True(SaveDataManager.SaveData.match3.IsFinishedTutorial);
			// The scene's NGUI camera is orthographic (touches map onto the board through it).
			Match3_Main.SharedInstance.uiCamera.camera.orthographic = true;
			// the kitty walks on the same Random at its own frames: kept out, so the seeded refills are the same each run
			Drops.kitty.gameObject.SetActive(false);
			// Seeded last, after everything in the start that may draw on Random, so the refills
			// from here follow from seed 11.
			Random.InitState(11);
		}

		/// <summary>Seeded player 1003 (uuid-mio: 300 coins, no tickets) at the server, given one of each of these minigame items.</summary>
		static GameServerStub::GameServer.PlayerState Mio(TestGame game, params uint[] items)
		{
			GameServerStub::GameServer.PlayerState mio = game.Server.State.Players[1003];
			foreach (uint id in items)
			{
				// Each id adds one, so an id given twice, as in PlayARound, counts two.
				mio.Count(mio.minigame_items, id, true).count++;
			}
			return mio;
		}

		static string SessionId()
		{
			return Talrora.Net.Cache.TalroraNetCache.SharedInstance.ResultBase.NewSessionID;
		}

		static Match3_Main_DropController Drops
		{
			get { return Match3_Main_DropController.SharedInstance; }
		}

		/// <summary>Sets the board from the top row: a digit is a colour, '.' the checkerboard of colours 0 and 3 (no line, a move everywhere).</summary>
		static void SetBoard(params string[] rows)
		{
			// Row 0 is the top. Rows past those given are all '.', and each row given needs at
			// least 8 characters.
			for (int y = 0; y < 8; y++)
			{
				for (int x = 0; x < 8; x++)
				{
					char c = y < rows.Length ? rows[y][x] : '.';
					// A digit gives its colour, so '2' is 2. With '.', (0,0) is 0 and (1,0) is 3,
					// and no two neighbours share a colour.
					Drops.GetDrop(x, y).SetKind((Match3_Drop.DropKind)(c == '.' ? ((x + y) % 2 == 0 ? 0 : 3) : c - '0'));
				}
			}
		}

		static int Kind(int x, int y)
		{
			return (int)Drops.GetDrop(x, y).Kind;
		}

		/// <summary>Drags a drop onto its neighbour as a finger would: press on one, move onto the other, release.</summary>
		static void Swap(int x0, int y0, int x1, int y1)
		{
			// lastTouchPosition is set before each press and move, and a frame runs between them,
			// so the controller sees a drag from one cell to the other.
			Touch(x0, y0);
			Drops.gameObject.SendMessage("OnPress", true);
			Player.Frame();
			Touch(x1, y1);
			Player.Frame();
			Drops.gameObject.SendMessage("OnPress", false);
		}

		static void SwapOnBoard(TestGame game, int x0, int y0, int x1, int y1, params string[] rows)
		{
			StartMain(game);
			SetBoard(rows);
			Swap(x0, y0, x1, y1);
		}

		static void Touch(int x, int y)
		{
			Camera cam = Match3_Main.SharedInstance.uiCamera.camera;
			// This is the cell's centre in the controller's local space, with rows going down as
			// negative y. Cell (0,0) maps to (0.5 × Width, -0.5 × Height), and the screen point is
			// only right with the orthographic camera StartMain sets.
			Vector3 local = new Vector3((x + 0.5f) * Match3_Drop.Width, -(y + 0.5f) * Match3_Drop.Height, 0f);
			UICamera.lastTouchPosition = cam.WorldToScreenPoint(Drops.transform.TransformPoint(local));
		}

		/// <summary>Runs until the board is full and still (falls and chains done).</summary>
		static void Settle(TestGame game)
		{
			// Right after a swap the board can still be free before anything starts to move, so
			// the fixed wait comes first.
			Player.Wait(1.5f);
			game.RunUntil(() => Drops.IsAllFree(), 10f, "a still board");
		}

		/// <summary>The cells whose drops are vanishing, once some are.</summary>
		static List<(int, int)> Vanishing(TestGame game)
		{
			game.RunUntil(() => Cells().Any(c => Drops.GetDrop(c.Item1, c.Item2)?.State == Match3_Drop.DropState.Vanish), 5f, "a vanish");
			// The cells come in the order of Cells(): row by row from the top, left to right in a
			// row. The expected lists in the tests use that order.
			return Cells().Where(c => Drops.GetDrop(c.Item1, c.Item2).State == Match3_Drop.DropState.Vanish).ToList();
		}

		static IEnumerable<(int, int)> Cells()
		{
			for (int y = 0; y < 8; y++)
			{
				for (int x = 0; x < 8; x++)
				{
					yield return (x, y);
				}
			}
		}

		[Fact]
		public void PlayARound()
		{
			using (TestGame game = new TestGame())
			{
				// a player without coins or tickets, with two random vanishes, a shuffle and a time add
				GameServerStub::GameServer.PlayerState mio = Mio(game, Match3.Define.HelpItemId_RandomVanish, Match3.Define.HelpItemId_RandomVanish,
					Match3.Define.HelpItemId_Shuffle, Match3.Define.HelpItemId_TimeAdd);
				// With no coins, the market's coin item is refused below.
				mio.money = 0;
				StartMain(game);
				const string ui = "Scene_Match3_Main/UI";
				Assert.All(Cells(), c => Assert.Equal(Match3_Drop.DropState.Free, Drops.GetDrop(c.Item1, c.Item2).State));
				Assert.Contains("labelRandomVanishNum [UILabel.text=\"2\"]", Player.Screen());

				// Swapping (5,6) and (5,7) puts colour 1 at (5,7), which makes 1,1,1 along the
				// bottom row from x 5 to 7.
				SetBoard("........", "........", "........", "........", "........", "........", ".....1..", ".....211");
				Swap(5, 6, 5, 7);
				Settle(game);
				// The check is at least 30, not exactly 30, because the refills may chain into
				// more vanishes.
				Assert.True(Match3.GameData.Score >= 30u);
				Assert.Contains("labelScore [UILabel.text=\"" + Match3.GameData.Score + "\"]", Player.Screen());

				// the level's terms met: this many of each colour
				for (int kind = 0; kind < 4; kind++)
				{
					// Ten of each of the four colours meets the terms of level 1, and the level
					// goes up to 2.
					Match3.GameData.AddVanishedNum(kind, 10);
				}
				game.RunUntil(() => GameObject.Find("termsOfLevelPrefab(Clone)") != null, 10f, "the next level's terms");
				Assert.Equal(2, Match3.GameData.Level);
				Assert.Equal(Match3.GameData.CachedLvupInfo.Get(2), Match3.GameData.LevelupInfo);
				Assert.True(Player.Send("termsOfLevelPrefab(Clone)", "OnClickOk"));
				game.RunUntil(() => Match3_Main.SharedInstance.GameState == Match3_Main.State.GameMain, 10f, "the next level");
				Assert.True(Player.Send(ui, "OnClickHint"));
				Assert.Equal(5, Match3.GameData.HintNum);

				// pause: the market refuses a coin item without coins; give up, then no
				Assert.True(Player.Send(ui, "OnClickPause"));
				Player.Frame();
				Assert.True(Match3_Main.SharedInstance.IsPause);
				Assert.True(Player.Send("pausePrefab(Clone)", "OnClickMarket"));
				Player.Frame();
				Assert.Contains("\"時間が30秒増えます。\"", Player.Screen());
				Assert.True(Player.Tap("marketPrefab(Clone)/grid/cardPrefab(Clone)"));
				Player.Frame();
				Assert.Contains("\"コインが足りません。\"", Player.Screen());
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				Assert.True(Player.Send("marketPrefab(Clone)", "OnClickBack"));
				Assert.True(Player.Send("pausePrefab(Clone)", "OnClickGiveUp"));
				Player.Frame();
				Assert.True(Player.Tap("Popup_YesNo(Clone)/NoButtonMessage"));
				Assert.True(Player.Send("pausePrefab(Clone)", "OnClickBack"));
				Player.Frame();
				Assert.False(Match3_Main.SharedInstance.IsPause);
				Assert.Equal(1, Match3.GameData.TimeAddNum);

				game.RunUntil(() => Match3.GameData.Time < 25f, 60f, "the clock");
				float before = Match3.GameData.Time;
				Assert.True(Player.Send(ui, "OnClickTimeAdd"));
				Assert.InRange(Match3.GameData.Time - before, 29.9f, 30.1f);
				Assert.True(Player.Send(ui, "OnClickShuffle"));
				Player.Frame();
				Assert.Equal(Match3_Main.State.Shuffle, Match3_Main.SharedInstance.GameState);
				Assert.True(Player.Send(ui, "OnClickRandomVanish"));
				// This is one shuffle used of the one given, leaving 0, and one random vanish used
				// of two, leaving 1.
				Assert.Equal((0, 1, 1, 1, 1), (Match3.GameData.ShuffleNum, Match3.GameData.UseShuffleNum, Match3.GameData.RandomVanishNum,
					Match3.GameData.UseRandomVanishNum, Match3.GameData.UseTimeAddNum));
				Assert.Contains("labelRandomVanishNum [UILabel.text=\"1\"]", Player.Screen());

				// time out (closing the terms of any level the chains reach): continue is offered, refused without a ticket
				game.RunUntil(() =>
				{
					GameObject terms = GameObject.Find("termsOfLevelPrefab(Clone)");
					if (terms != null)
					{
						terms.SendMessage("OnClickOk");
					}
					return GameObject.Find("continuePrefab(Clone)") != null;
				}, 180f, "the time out");
				Player.Frame();
				Assert.True(Player.Send("continuePrefab(Clone)", "OnClickContinue"));
				Player.Frame();
				Assert.Contains("\"チケットが足りません。\"", Player.Screen());
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				Assert.True(Player.Send("continuePrefab(Clone)", "OnClickEnd"));
				game.RunUntil(() => GameObject.Find("gameOverPrefab(Clone)") != null, 5f, "the game-over dialog");
				Assert.True(Player.Send("gameOverPrefab(Clone)", "OnClickOk"));
				game.WaitScene("Scene_Match3_Result", 5f);
				// nothing was bought: the server still has the player's coins, tickets and items as they were
				Assert.Equal((0u, 0u, 2), (mio.money, mio.ticket, mio.Count(mio.minigame_items, Match3.Define.HelpItemId_RandomVanish, false).count));
			}
		}

		[Fact]
		public void TheMinigameBuildingOpensTheTitleWhoseItemListMeetsTheEndOfServiceCheck()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				Assert.True(Player.Send("Scene_GameMain/Map/00160000", "SelectObject"));
				game.WaitScene("Scene_Match3_Title");
				Assert.Equal(MinigameId, Match3.GameData.MinigameId);
				string screen = Player.Screen();
				Assert.Contains("labelHiScore [UISysFontLabel.Text=\"Hi Score:0\"]", screen);
				Assert.Contains("\nLoadingChara\n", screen);

				// the item list reaches the server; its answer meets the closed service: back to the title, no game started
				game.WaitScene("Scene_Title");
				// 1441792 is MinigameId (0x160000) written in decimal.
				Assert.Contains(game.Server.Calls, c => c.StartsWith("get_minigame_item_list ") && c.Contains("minigame_id=1441792"));
				Assert.DoesNotContain(game.Server.Calls, c => c.StartsWith("minigame_start "));
			}
		}

		[Fact]
		public void TheResultShowsScoreAndRankAndSendsTheUsedItemAndTheEndWhichTheServerKeeps()
		{
			using (TestGame game = new TestGame())
			{
				Mio(game, Match3.Define.HelpItemId_RandomVanish, Match3.Define.HelpItemId_RandomVanish);
				StartMain(game);
				Assert.True(Player.Send("Scene_Match3_Main/UI", "OnClickRandomVanish"));
				Settle(game);
				Assert.True(Player.Send("Scene_Match3_Main/UI", "OnClickPause"));
				Player.Frame();
				Assert.True(Player.Send("pausePrefab(Clone)", "OnClickGiveUp"));
				Player.Frame();
				Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
				game.WaitScene("Scene_Match3_Result");
				Player.Frame();
				uint score = Match3.GameData.Score;
				int rank = (int)Match3.GameData.GetRankInfo(score).rank;
				string screen = Player.Screen();
				Assert.Contains("labelScore [UISysFontLabel.Text=\"" + score + "\"]", screen);
				// The letter is 'A' + 5 - rank, so rank 5 shows A and rank 0 shows F.
				Assert.Contains("labelRank [UISysFontLabel.Text=\"" + (char)('A' + 5 - rank) + "\"]", screen);

				// the used item and the end reach the server, which keeps them; the answer meets the closed service
				game.WaitScene("Scene_Title");
				// Two random vanishes were given and one was used, so the server keeps 1. The
				// score is kept as the high score.
				Assert.Equal((1, (int)score, rank), game.Server.Read(1003, p =>
					(p.Count(p.minigame_items, Match3.Define.HelpItemId_RandomVanish, false).count, p.Minigame(MinigameId).high_score, p.Minigame(MinigameId).rank)));
			}
		}

		[Fact]
		public void ASwapWithoutALineGoesBackAndALineOfThreeVanishesThenTheColumnsFallAndRefillFromTheTop()
		{
			using (TestGame game = new TestGame())
			{
				StartMain(game);
				SetBoard("........", "........", "........", "........", "........", "........", ".....1..", ".....211");

				// On the checkerboard, swapping 0 and 3 makes no line, so the drops go back, the
				// colours stay as they were and nothing is scored.
				Swap(0, 0, 1, 0);
				Settle(game);
				Assert.Equal((0, 3), (Kind(0, 0), Kind(1, 0)));
				Assert.Equal(0u, Match3.GameData.Score);

				int[,] before = new int[8, 8];
				foreach ((int x, int y) in Cells())
				{
					before[x, y] = Kind(x, y);
				}
				Swap(5, 6, 5, 7);
				Assert.Equal(new[] { (5, 7), (6, 7), (7, 7) }, Vanishing(game));
				// A line of three scores 30.
				Assert.Equal(30u, Match3.GameData.Score);
				Assert.Equal(1, Match3.GameData.Combo);
				Settle(game);
				Assert.Equal(3u, Match3.GameData.GetVanishedNum(1));
				// Row 0 is refilled with colours nobody can predict, so only rows 1 to 7 are
				// checked.
				for (int x = 5; x < 8; x++)
				{
					for (int y = 1; y < 8; y++)
					{
						// the swap put colour 2 at (5,6); each column moved down one cell
						int expected = (x == 5 && y == 7) ? 2 : before[x, y - 1];
						Assert.True(expected == Kind(x, y), "column " + x + " row " + y);
					}
				}
				Assert.All(Cells(), c => Assert.NotNull(Drops.GetDrop(c.Item1, c.Item2)));
			}
		}

		[Fact]
		public void AnLShapeWithALineOfFourVanishesWholeButASameColouredNeighbourOutsideALineStays()
		{
			using (TestGame game = new TestGame())
			{
				// After the swap, row 6 reads 1,1,1,1 from x 0 to 3 and column 1 reads 1,1,1 from
				// row 4 to 6. (3,7) is colour 1 but only has (3,6) above it in its column, two
				// drops, so it stays.
				SwapOnBoard(game, 1, 7, 1, 6, "........", "........", "........", "........", ".1......", ".1......", "1211....", ".1.1....");
				Assert.Equal(new[] { (0, 6), (1, 4), (1, 5), (1, 6), (2, 6), (3, 6) }, Vanishing(game).OrderBy(c => c.Item1).ThenBy(c => c.Item2));
				// Six drops score 60.
				Assert.Equal(60u, Match3.GameData.Score);
				Assert.Equal(1, Kind(3, 7));
				Assert.Equal(Match3_Drop.DropState.Free, Drops.GetDrop(3, 7).State);
			}
		}

		[Fact]
		public void DropsThatFallIntoALineVanishAsAComboForDoubleScore()
		{
			using (TestGame game = new TestGame())
			{
				// (0,7) is '.', which gives 3. The swap makes 1,1,1 along row 7 from x 0 to 2,
				// scoring 30. Then the two 2s in row 6 fall next to the 2 at (3,7) and make 2,2,2,
				// a second vanish in the chain worth 60.
				SwapOnBoard(game, 0, 6, 0, 7, "........", "........", "........", "........", "........", "........", "122.....", ".112....");
				game.RunUntil(() => Match3.GameData.GetVanishedNum(2) >= 3, 5f, "the chain");
				Assert.Equal(2, Match3.GameData.Combo);
				Assert.Equal(30u + 60u, Match3.GameData.Score);
			}
		}

		[Fact]
		public void ARandomVanishTakesEveryDropOfOneColourAndScoresAsALineOfThree()
		{
			using (TestGame game = new TestGame())
			{
				Mio(game, Match3.Define.HelpItemId_RandomVanish);
				StartMain(game);
				// The colours 1 and 2 are spread out so that one vanish hits cells that are not in
				// any line.
				SetBoard("1.2.....", "........", "...1....", "........", "..2.....", "........", ".....1..", ".....211");
				Dictionary<(int, int), int> before = Cells().ToDictionary(c => c, c => Kind(c.Item1, c.Item2));

				Assert.True(Player.Send("Scene_Match3_Main/UI", "OnClickRandomVanish"));
				List<(int, int)> gone = Vanishing(game);
				int kind = before[gone[0]];
				// Every cell of the chosen colour vanishes, and nothing else does.
				Assert.Equal(Cells().Where(c => before[c] == kind), gone);
				// However many drops vanish, the score is the 30 of a line of three.
				Assert.Equal((30u, 1), (Match3.GameData.Score, Match3.GameData.Combo));
				Assert.Equal((uint)gone.Count, Match3.GameData.GetVanishedNum(kind));
			}
		}
	}
}
