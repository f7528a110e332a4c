using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Talrora;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// The town's windows and characters: Scene_GameMain entered behind the end-of-service checks with a player of
	/// the server's seed. A job's request is asserted where it lands (the server's state, also read back by entering again); the
	/// client then takes the closed-service path to the title, as ReqApiBase.DidLoad's check refuses every answer outside Scene_Loading.
	/// </summary>
	public class TownWindowsTests
	{
		const uint Hana = 1001;
		const uint Mio = 1003;
		const int House = 0x140000, Shop = 0x120000, Building = 0x120002, Bloomed = 0x110001, Empty = 0x110000, Growing = 0x110002;

		/// <summary>Taps the map object (TouchWorld selects the object at the touch) and returns the window it opens.</summary>
		static T Open<T>(int templateId, string prefab) where T : Component
		{
			// Single throws unless the template is placed exactly once.
			Vector3 screen = GameObject.Find("Camera (Game)").GetComponent<Camera>().WorldToScreenPoint(Map.GetMapObjectFromID(templateId).Single().transform.position);
			UICamera.lastTouchPosition = new Vector2(screen.x, screen.y);
			Assert.True(Player.Tap("TouchWorld"));
			Player.Frame();
			GameObject window = GameObject.Find("Menus/" + prefab + "(Clone)");
			Assert.NotNull(window);
			// The second frame lets the window fill its labels before the caller reads them.
			Player.Frame();
			return window.GetComponent<T>();
		}

		static void Press(GameObject item)
		{
			// A press followed by a release, as a tap gives the item.
			item.SendMessage("OnPress", true);
			item.SendMessage("OnPress", false);
			Player.Frame();
		}

		/// <summary>The request went out: the answer is refused by the end-of-service check and the game goes back to the title.</summary>
		static void Refused(TestGame game, string api)
		{
			game.WaitScene("Scene_Title");
			// The trailing space keeps an api from matching a longer name that starts with it.
			// WaitScene comes first, so the call has already been recorded when it is checked.
			Assert.Contains(game.Server.Calls, c => c.StartsWith(api + " "));
		}

		/// <summary>Refused on the client: the dialog asking to buy tickets, and nothing sent.</summary>
		static void TooFewTickets(TestGame game, int callsBefore)
		{
			Player.Frame();
			Assert.Contains("チケットが足りません。\nチケットを購入しますか？", Player.Screen());
			// An unchanged call count shows that no request went out.
			Assert.Equal(callsBefore, game.Server.Calls.Length);
			Assert.Equal("Scene_GameMain", Application.loadedLevelName);
		}

		static GameServerObject Object(TestGame game, uint player, int templateId)
		{
			return game.Server.Read(player, p => p.objects.Where(o => o.item_template_id == templateId)
				.Select(o => new GameServerObject(o.status, o.seed_id, o.decoration_id, o.start_time + o.end_time)).Single());
		}

		record GameServerObject(byte status, uint seed_id, uint decoration_id, int end);

		static uint Tickets(TestGame game, uint player = Hana)
		{
			return game.Server.Read(player, p => p.ticket);
		}

		static uint Money(TestGame game, uint player = Hana)
		{
			return game.Server.Read(player, p => p.money);
		}

		static int Now()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		[Fact]
		public void ABuildingShowsItsTimerARushWithTicketsReachesTheServerAndTooFewTicketsAreRefused()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				SubWindowBuilding window = Open<SubWindowBuilding>(Building, "SubWindowBuildingPrefab");
				MapObject building = Map.GetMapObjectFromID(Building).Single();
				Assert.Equal(MapObjectPutList.State.Building, building.state);
				Assert.Equal(SubWindow.TimeToString(building.GetTimeLeft()), window.labelTime.Text);
				Assert.Equal("4", window.labelTicket.Text);
				Assert.InRange(window.sliderProgress.sliderValue, 0.01f, 0.99f);

				Assert.True(Player.Send(window.name, "OnEndTime"));
				Player.Frame();
				Assert.Contains("チケットを使いますか？", Player.Screen());
				Assert.True(Player.Tap("YesButtonMessage"));
				Refused(game, "payment_end_set_object");
				Assert.Equal(0u, Tickets(game));
				Assert.Equal(0, Object(game, Hana, Building).status);

				// Read back: the shop is built and sells; with no ticket left the flower's rush (3) is refused before any request.
				game.EnterTown("uuid-hana");
				Assert.Equal(MapObjectPutList.State.ShopSale, Map.GetMapObjectFromID(Building).Single().state);
				Assert.Equal("0", GameObject.Find("PlayerInfo/labelTicket").GetComponent<UISysFontLabel>().Text);
				SubWindowGrowFlower flower = Open<SubWindowGrowFlower>(Growing, "SubWindowGrowFlowerPrefab");
				int calls = game.Server.Calls.Length;
				Assert.True(Player.Send(flower.name, "OnEndTime"));
				TooFewTickets(game, calls);
			}
		}

		[Fact]
		public void AShopsSaleTimerCollectWithTicketsAndRankUpWithCoinsAndWithTickets()
		{
			using (TestGame game = new TestGame())
			{
				// The proceeds are ready: a tap collects them and the next sale starts.
				game.EnterTown("uuid-hana");
				Map.GetMapObjectFromID(Shop).Single().SelectObject();
				Refused(game, "receive_proceeds");
				// The seed's 1500 coins plus the shop's 50 of proceeds.
				Assert.Equal(1550u, Money(game));

				game.EnterTown("uuid-hana");
				SubWindowStore window = Open<SubWindowStore>(Shop, "SubWindowStorePrefab");
				MapObject shop = Map.GetMapObjectFromID(Shop).Single();
				Assert.Equal(SubWindow.TimeToString(shop.GetTimeLeft()), window.labelTime.Text);
				Assert.Equal("50", window.labelCoin.Text);
				Assert.Equal("1", window.labelTicket.Text);
				Assert.Equal("1000", window.labelLvupCoin.Text);
				Assert.True(Player.Send(window.name, "OnEndTime"));
				Player.Frame();
				Assert.True(Player.Tap("YesButtonMessage"));
				Refused(game, "payment_receive_proceeds");
				// 4 tickets less the rush's 1.
				Assert.Equal(3u, Tickets(game));
				// The rush moves the sale's deadline to now or earlier.
				Assert.True(Object(game, Hana, Shop).end <= Now());

				// Rank-up with coins: the window in the next sale.
				game.EnterTown("uuid-hana");
				Map.GetMapObjectFromID(Shop).Single().SelectObject();
				Refused(game, "receive_proceeds");
				game.EnterTown("uuid-hana");
				window = Open<SubWindowStore>(Shop, "SubWindowStorePrefab");
				Assert.True(Player.Send(window.name, "OnClickRankup"));
				Player.Frame();
				Assert.Equal("1000", window.transform.Find("levelupWindowPrefab(Clone)/Balloon/Label_Money").GetComponent<UISysFontLabel>().Text);
				Assert.True(Player.Send(window.name, "RankupOK"));
				Refused(game, "lvup_shop");
				// 1550, plus the second 50 of proceeds, less the 1000 of the rank-up, leaves 600.
				Assert.Equal(600u, Money(game));
				// The rank-up turns the shop into 0x120001, which stays at status 1 until it is
				// built.
				Assert.Equal(1, Object(game, Hana, 0x120001).status);

				// Rank-up with tickets (0x120002, 5): the test's input is the built shop and 5 tickets at the server.
				game.Server.Read(Hana, p =>
				{
					var o = p.objects.Single(x => x.item_template_id == 0x120001);
					o.status = 0;
					o.start_time = Now();
					return p.ticket = 5;
				});
				game.EnterTown("uuid-hana");
				window = Open<SubWindowStore>(0x120001, "SubWindowStorePrefab");
				Assert.Equal("5", window.labelLvupCoin.Text);
				Assert.False(window.goLvupIcon000.activeSelf);
				Assert.True(Player.Send(window.name, "OnClickRankup"));
				Player.Frame();
				Assert.True(Player.Send(window.name, "RankupOK"));
				Refused(game, "payment_lvup_shop");
				Assert.Equal(0u, Tickets(game));
				// The ticket rank-up turns 0x120001 into a 0x120002 at status 1, next to the
				// seed's building.
				Assert.Equal(2, game.Server.Read(Hana, p => p.objects.Count(o => o.item_template_id == Building && o.status == 1)));
			}
		}

		[Fact]
		public void SowASeedWithCoinsWithoutTheMagicCanAndWithTicketsWithIt()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				SubWindowSowing window = Open<SubWindowSowing>(Empty, "SubWindowSowingPrefab");
				Assert.Equal(4, window.grid.transform.childCount);
				GameObject coinSeed = window.GetItemObjectFromID(0x200001);
				Assert.Equal("10", coinSeed.transform.Find("Panel/label/label_price").GetComponent<UISysFontLabel>().Text);
				Assert.Equal("2", window.magicWateringCanCheck.labelMagRestNum.Text);
				Press(coinSeed);
				Refused(game, "buy_seed");
				// 1500 less the seed's 10.
				Assert.Equal(1490u, Money(game));
				Assert.Equal(0x200001u, Object(game, Hana, Empty).seed_id);
				// The range allows up to five seconds to pass before the read.
				Assert.InRange(Object(game, Hana, Empty).end - Now(), 55, 60);

				// The bloomed planter harvested, then sown with the ticket seed and the magic watering can (half of the boosted time).
				game.EnterTown("uuid-hana");
				Map.GetMapObjectFromID(Bloomed).Single().SelectObject();
				Refused(game, "harvest_flower");
				game.EnterTown("uuid-hana");
				window = Open<SubWindowSowing>(Bloomed, "SubWindowSowingPrefab");
				GameObject ticketSeed = window.GetItemObjectFromID(0x200003);
				// This is read before the can is switched on, because the can halves the time
				// shown.
				string baseTime = ticketSeed.transform.Find("Panel/label/label_time").GetComponent<UISysFontLabel>().Text;
				window.magicWateringCanCheck.SendMessage("OnActivateWateringCanCheck", true);
				Assert.Equal("05M", baseTime);
				Assert.Equal("02M30S", ticketSeed.transform.Find("Panel/label/label_time").GetComponent<UISysFontLabel>().Text);
				Press(ticketSeed);
				Refused(game, "payment_seed");
				Assert.Equal(2u, Tickets(game));
				// The can used one of its two pieces.
				Assert.Equal(1u, game.Server.Read(Hana, p => p.ticket_piece));
				// 02M30S is 150 seconds; the range allows up to five seconds for the time the test
				// takes.
				Assert.InRange(Object(game, Hana, Bloomed).end - Now(), 145, 150);
			}
		}

		[Fact]
		public void AGrowingFlowersProgressARushWithTicketsAndHarvestAll()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				SubWindowGrowFlower window = Open<SubWindowGrowFlower>(Growing, "SubWindowGrowFlowerPrefab");
				MapObject flower = Map.GetMapObjectFromID(Growing).Single();
				Assert.Equal("バラ", window.labelTitle.Text);
				Assert.Equal("400", window.labelCoin.Text);
				Assert.Equal("60", window.labelExp.Text);
				Assert.Equal("3", window.labelTicket.Text);
				Assert.Equal(SubWindow.TimeToString(flower.GetTimeLeft()), window.labelTime.Text);
				Assert.True(Player.Send(window.name, "OnEndTime"));
				Player.Frame();
				Assert.True(Player.Tap("YesButtonMessage"));
				Refused(game, "payment_harvest_flower");
				Assert.Equal(1u, Tickets(game));
				Assert.True(Object(game, Hana, Growing).end <= Now());

				// Both flowers have bloomed: harvest all; the building's rush (4) is now refused for too few tickets.
				game.EnterTown("uuid-hana");
				Assert.Equal(2, Map.GetMapObjectFromTypeAndState(MapObjectInfo.Type.Planter, MapObjectPutList.State.BlowFlower).Length);
				Assert.True(Player.Send("Menus", "OnClickSeedAll2"));
				Player.Frame();
				Assert.True(Player.Tap("YesButtonMessage"));
				Refused(game, "harvest_flower");
				// Refused returns after the first harvest; this waits for the second one.
				game.RunUntil(() => game.Server.Calls.Count(c => c.StartsWith("harvest_flower ")) == 2, 10f, "both harvests");
				// The rose's 400 and the bloomed planter's 100, added to 1500.
				Assert.Equal(1500u + 400 + 100, Money(game));
				Assert.Equal(0, Object(game, Hana, Growing).status);
				Assert.Equal(0, Object(game, Hana, Bloomed).status);

				game.EnterTown("uuid-hana");
				SubWindowBuilding building = Open<SubWindowBuilding>(Building, "SubWindowBuildingPrefab");
				int calls = game.Server.Calls.Length;
				Assert.True(Player.Send(building.name, "OnEndTime"));
				TooFewTickets(game, calls);
			}
		}

		[Fact]
		public void TheHouseRoofChangesToAnOwnedOneAndIsBoughtWithTickets()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				SubWindowHouse window = Open<SubWindowHouse>(House, "SubWindowHousePrefab");
				// The default roof, the owned one she wears, and the shop's ticket roof (level 6), each with its name; the ticket roof's price.
				Assert.Equal(new[] { 0, 0x150001, 0x150002 }, window.grid.GetComponentsInChildren<SubWindowHouseItem>().Select(i => i.itemID));
				Player.Frame();
				string shown = Player.Screen();
				Assert.Equal(new[] { "赤い屋根", "青い屋根", "金の屋根" }, Regex.Matches(shown, "label_roof_name \\[UISysFontLabel.Text=\"(.*)\"\\]").Select(m => m.Groups[1].Value));
				Assert.Contains("label_price [UISysFontLabel.Text=\"10\"]", shown);
				Press(window.grid.GetComponentsInChildren<SubWindowHouseItem>()[0].gameObject);
				Refused(game, "change_decoration");
				// Pressing the default roof (0) sets decoration_id back to 0.
				Assert.Equal(0u, Object(game, Hana, House).decoration_id);

				// The test's input: Hana at level 6 with 10 tickets.
				game.Server.Read(Hana, p => { p.town_level = 6; return p.ticket = 10; });
				game.EnterTown("uuid-hana");
				Assert.Equal(0u, Map.GetMapObjectFromID(House).Single().putData.decorationId);
				window = Open<SubWindowHouse>(House, "SubWindowHousePrefab");
				Press(window.grid.GetComponentsInChildren<SubWindowHouseItem>()[2].gameObject);
				Assert.True(Player.Tap("YesButtonMessage"));
				Refused(game, "payment_decoration");
				Assert.Equal(0u, Tickets(game));
				Assert.Equal(0x150002u, Object(game, Hana, House).decoration_id);
			}
		}

		[Fact]
		public void ARoofTooDearIsRefusedBeforeAnyRequestAndBoughtWithCoinsOnceAffordable()
		{
			using (TestGame game = new TestGame())
			{
				// Mio (300 coins) asks for 0x150001 (1000 coins): the client refuses it with the too-few-coins notice and sends nothing.
				game.EnterTown("uuid-mio");
				SubWindowHouse window = Open<SubWindowHouse>(House, "SubWindowHousePrefab");
				Player.Frame();
				int calls = game.Server.Calls.Length;
				Press(window.grid.GetComponentsInChildren<SubWindowHouseItem>().Single(i => i.itemID == 0x150001).gameObject);
				Assert.Contains("=\"コインが足りません。\"]", Player.Screen());
				Assert.Equal(calls, game.Server.Calls.Length);

				// The test's input: Mio with 1500 coins.
				game.Server.Read(Mio, p => p.money = 1500);
				game.EnterTown("uuid-mio");
				window = Open<SubWindowHouse>(House, "SubWindowHousePrefab");
				Press(window.grid.GetComponentsInChildren<SubWindowHouseItem>().Single(i => i.itemID == 0x150001).gameObject);
				Assert.True(Player.Tap("YesButtonMessage"));
				game.WaitScene("Scene_Title");
				// 1500 less the roof's 1000.
				Assert.Equal(500u, Money(game, Mio));
				Assert.Equal(0x150001u, Object(game, Mio, House).decoration_id);
				Assert.Contains(0x150001u, game.Server.Read(Mio, p => p.decorations.ToArray()));
			}
		}

		[Fact]
		public void SowAllSowsEveryEmptyPlanterWithTheMagicCanWhileItsPiecesLast()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				Map.GetMapObjectFromID(Bloomed).Single().SelectObject();
				Refused(game, "harvest_flower");
				game.EnterTown("uuid-hana");
				Assert.True(Player.Send("Menus", "OnClickSeedAll"));
				Player.Frame();
				SubWindowSowing window = GameObject.Find("Menus/SubWindowSowingPrefab(Clone)").GetComponent<SubWindowSowing>();
				Player.Frame();
				GameObject seed = window.GetItemObjectFromID(0x200001);
				// Two empty planters (Empty and the harvested Bloomed) at 10 each make 20.
				Assert.Equal("20", seed.transform.Find("Panel/label/label_price").GetComponent<UISysFontLabel>().Text);
				window.magicWateringCanCheck.SendMessage("OnActivateWateringCanCheck", true);
				Press(seed);
				// Two confirmations are answered before the requests go out.
				Assert.True(Player.Tap("YesButtonMessage"));
				Player.Frame();
				Assert.True(Player.Tap("YesButtonMessage"));
				Refused(game, "buy_seed");
				game.RunUntil(() => game.Server.Calls.Count(c => c.StartsWith("buy_seed ")) == 2, 10f, "both sowings");
				// 1500, plus the harvest's 100, less 20 for the two seeds.
				Assert.Equal(1500u + 100 - 20, Money(game));
				// The can used one piece for each of the two planters.
				Assert.Equal(0u, game.Server.Read(Hana, p => p.ticket_piece));
				Assert.Equal(0x200001u, Object(game, Hana, Empty).seed_id);
				Assert.Equal(0x200001u, Object(game, Hana, Bloomed).seed_id);
			}
		}

		/// <summary>The town, until its kitty has come out of the house.</summary>
		static CharacterObject Kitty(TestGame game)
		{
			game.EnterTown("uuid-hana");
			CharacterObject kitty = null;
			// The lambda keeps the latest lookup in kitty. IsInit makes it wait until the kitty is
			// set up.
			game.RunUntil(() => (kitty = CharaManager.SharedInstance.GetCharaObjFromId(0x600001)) != null && kitty.IsInit, 30f, "the kitty");
			return kitty;
		}

		[Fact]
		public void TheKittyComesOutOfTheHouseAndATapOnItsBalloonGivesTheBonusAndItsWords()
		{
			using (TestGame game = new TestGame())
			{
				CharacterObject kitty = Kitty(game);
				kitty.gameObject.SendMessage("BalloonCreate");
				Player.Frame();
				Assert.True(Player.Tap("ballonCharacterPrefab(Clone)/balloon"));
				Player.Frame();
				SubWindowCharacter window = GameObject.Find("Menus/SubWindowCharacterPrefab(Clone)").GetComponent<SubWindowCharacter>();
				Player.Frame();
				Assert.Equal("キジトラ", window.labelCharaName.Text);
				Assert.Equal("町がすっかりかわいくなったね！ここが大好き。", window.labelCharaText.Text);
				Assert.Equal(1, SaveDataManager.SaveData.charaList.GetTapCount(0x600001));
				Refused(game, "character_tap_bonus");
				Assert.Equal(1510u, Money(game));
				Assert.Equal(1, game.Server.Calls.Count(c => c.StartsWith("character_tap_bonus ")));
			}
		}

		[Fact]
		public void TheKittyWalksOutOfTheHouseAlongRouteSearchsPathAroundObjectsToWaterTheGrowingFlower()
		{
			using (TestGame game = new TestGame())
			{
				CharacterObject kitty = Kitty(game);
				CharaAnimeManager anime = kitty.GetComponent<CharaAnimeManager>();
				MapObject planter = Map.GetMapObjectFromID(0x110002).Single();
				List<Map.Grid> cells = new List<Map.Grid>();
				HashSet<CharaAnimeManager.AnimeNo> animes = new HashSet<CharaAnimeManager.AnimeNo>();
				Map.Grid entrance = null;
				game.RunUntil(() =>
				{
					// A cell is recorded only when it changes. The list then has one entry per
					// step, which AssertSteps needs.
					if (cells.Count == 0 || !cells[cells.Count - 1].IsEqual(kitty.MapGrid))
					{
						cells.Add(kitty.MapGrid);
					}
					animes.Add(anime.CurrentAnimeNo);
					// RouteSearch's worker thread takes real time, as frames do on the device
					Thread.Sleep(kitty.State == CharaData.State.Search ? 5 : 0);
					// This is read on each pass, so the value kept at the end is the entrance the
					// kitty reached.
					Map.WorldToGrid(planter.GetEntrancePosition(), out entrance);
					return kitty.State == CharaData.State.Watering && kitty.MapGrid.IsEqual(entrance);
				}, 300f, "the kitty at the growing planter");
				// from the cell off the house's front corner (the house takes 2-4, 2-4), by way of a random cell while the planter's model
				// loads, to the growing planter's entrance (the cell off its front corner), a cell at a time
				Assert.True(entrance.IsEqual(new Map.Grid(3, 10)));
				AssertSteps(cells.ToArray(), 5, 5, 3, 10);
				// No cell on the walk is a Stop cell.
				Assert.All(cells, c => Assert.Equal(0, Map.GetCell(c.x, c.y).flag & Map.FlagId.Stop));
				Assert.Contains(animes, a => a.ToString().StartsWith("WALK_"));
			}
		}

		/// <summary>RouteSearch on grids built here: Map.cell is the grid it reads.</summary>
		static Map.Grid[] Route(int sx, int sy, int ex, int ey, params (int x, int y)[] walls)
		{
			// A fresh grid with every cell open. Cell (x, y) sits at y * mapGridX + x, the same
			// order the walls are written in.
			Map.MapCell[] cells = Enumerable.Range(0, Map.mapGridX * Map.mapGridY).Select(i => new Map.MapCell()).ToArray();
			foreach ((int x, int y) in walls)
			{
				cells[y * Map.mapGridX + x].flag = Map.FlagId.Object | Map.FlagId.Stop;
			}
			// Map.cell is shared with the rest of the game, so the town's grid is put back in
			// finally even if the search throws.
			Map.MapCell[] kept = Map.cell;
			Map.cell = cells;
			// enabled and Init have to come before Exec. Dispose undoes them in finally.
			RouteSearch.enabled = true;
			RouteSearch.Init();
			try
			{
				RouteSearch.Context context = new RouteSearch.Context();
				context.Init(new Map.Grid(sx, sy), new Map.Grid(ex, ey));
				System.Collections.IEnumerator search = RouteSearch.Exec(context);
				// Each MoveNext gives the worker thread a turn, and the sleep lets it run in real
				// time.
				while (search.MoveNext())
				{
					Thread.Sleep(5);
				}
				// A failed search comes back as null to the caller.
				if (context.bError)
				{
					return null;
				}
				// The route holds world positions, and each one is turned into its cell.
				return context.route.Select(p => { Map.Grid g; Map.WorldToGrid(p, out g); return g; }).ToArray();
			}
			finally
			{
				RouteSearch.Dispose();
				RouteSearch.enabled = false;
				Map.cell = kept;
			}
		}

		static void AssertSteps(Map.Grid[] route, int sx, int sy, int ex, int ey)
		{
			Assert.True(route[0].IsEqual(new Map.Grid(sx, sy)) && route[route.Length - 1].IsEqual(new Map.Grid(ex, ey)));
			for (int i = 1; i < route.Length; i++)
			{
				// Each step moves exactly one cell along x or y: no diagonal and no jump.
				Assert.Equal(1, Math.Abs(route[i].x - route[i - 1].x) + Math.Abs(route[i].y - route[i - 1].y));
			}
		}

		[Fact]
		public void RouteSearchFindsTheShortestPathGoesAroundObjectsAndFailsWhenWalledIn()
		{
			// Open ground: the shortest path, one cell a step.
			Map.Grid[] open = Route(2, 2, 6, 5);
			AssertSteps(open, 2, 2, 6, 5);
			// 4 steps on x, 3 on y, plus the start cell.
			Assert.Equal(4 + 3 + 1, open.Length);

			// A wall across x = 4 from y = 0 to 8: around its end, never through it, and no longer than needed.
			(int, int)[] wall = Enumerable.Range(0, 9).Select(y => (4, y)).ToArray();
			Map.Grid[] around = Route(2, 2, 6, 2, wall);
			AssertSteps(around, 2, 2, 6, 2);
			Assert.DoesNotContain(around, g => g.x == 4 && g.y <= 8);
			// Seven down to y = 9 to clear the wall's end, four across, seven back up, plus the
			// start cell: 19 cells.
			Assert.Equal(4 + 7 + 7 + 1, around.Length);

			// Walled in on four sides: no path.
			Assert.Null(Route(10, 10, 20, 20, (9, 10), (11, 10), (10, 9), (10, 11)));
		}
	}
}
