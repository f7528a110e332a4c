/*
 * Drives the player's own town, Scene_GameMain, against Hana's seeded stub-server data. Each test
 * enters the town, acts on the map, the HUD, the put menu or the storage box, and checks the
 * client's immediate result. It then waits for the refused answer to reach Scene_Title and reads
 * the server to confirm that the request landed. The helpers TimeUp, MoveMenu and
 * StorageBoxNormalTab prepare server timers or open menus, and they rely on the static
 * PutMenuController and Map state that the tests also set directly.
 */
using System.Linq;
using Talrora;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// The town: Scene_GameMain entered behind the end-of-service checks with Hana (1001) of the
	/// server's seed. Every answer outside Scene_Loading is refused by ReqApiBase.DidLoad's check, so a job's request is
	/// asserted where it lands (the server's state) and the client is seen taking the closed-service path to the title.
	/// </summary>
	public class TownTests
	{
		const uint Hana = 1001;

		static Cockpit Cockpit()
		{
			return (Cockpit)Object.FindObjectOfType(typeof(Cockpit));
		}

		/// <summary>
		/// Returns the first placed object of that template in the given state; First throws if
		/// none match, so the seed must hold one.
		/// </summary>
		static MapObject Placed(int templateId, MapObjectPutList.State state)
		{
			return Map.GetMapObjectFromID(templateId).First(o => o.state == state);
		}

		static string Label(string name)
		{
			// Reads a HUD label found by its path under the main menu's cockpit object.
			return MainMenuController.instance.cockpitGo.transform.Find(name).GetComponent<UISysFontLabel>().Text;
		}

		static long Money(TestGame game)
		{
			// Returns Hana's coins on the server, widened to long so the tests can add to them and
			// compare them with the HUD label.
			return game.Server.Read(Hana, p => (long)p.money);
		}

		[Fact]
		public void TheTownShowsItsObjectsAndHudTheMenuOpensWindowsAndTheCockpitsAnswerIsRefused()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				Assert.Equal(game.Server.Read(Hana, p => p.objects.Count), GameObject.Find("Scene_GameMain/Map").transform.childCount);
				Assert.Equal(Money(game).ToString(), Label("PlayerInfo/labelMoney"));
				Assert.Equal(game.Server.Read(Hana, p => (int)p.town_level).ToString(), Label("PlayerInfo/labelLevel"));
				Assert.Equal("Hana", Label("PlayerInfo/labelPlayerName"));

				Assert.True(Player.Send("Menus", "OnClickStorageBox"));
				Player.Frame();
				Assert.NotNull(GameObject.Find("Menus/storageBoxPrefab(Clone)"));
				// The storage box window hides the cockpit until the window closes.
				Assert.False(GameObject.Find("Cockpit") != null, "the cockpit hides behind a window");

				Assert.True(Player.Send("Menus/storageBoxPrefab(Clone)", "OnClose"));
				Player.Frame();
				Assert.NotNull(GameObject.Find("Cockpit"));
				// Enabling the cockpit starts its own request, and the refused answer ends at the
				// title.
				Cockpit().enabled = true;
				game.WaitScene("Scene_Title");
			}
		}

		[Fact]
		public void AnObjectDisabledDuringItsModelLoadsExtraFrameLeavesLaterModelLoadsFree()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				// The load counter is set before two objects are created; the test passes once
				// next's model appears within 10 seconds, even though gone was deactivated a frame
				// after its creation.
				MapObject.loadingCount = 16;
				MapObject gone = Map.CreateObject(new MapObjectPutList.Item { templateId = 0x100002, world = Map.world, gridX = 20, gridY = 20 });
				Player.Frame();
				gone.gameObject.SetActive(false);
				Player.Frame();
				MapObject next = Map.CreateObject(new MapObjectPutList.Item { templateId = 0x100002, world = Map.world, gridX = 22, gridY = 20 });
				game.RunUntil(() => next.modelGo != null, 10f, "the next object's model");
			}
		}

		[Fact]
		public void HidingTheCockpitShowsThePutInTabWhoseTapBringsItBack()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				Assert.True(Player.Send("Cockpit", "OnClickHide"));
				game.RunUntil(() => GameObject.Find("Cockpit/Cockpit_PutIn") != null, 5f, "the put-in tab");
				Assert.True(Cockpit().bHide);
				Assert.True(Player.Tap("Cockpit_PutIn"));
				game.RunUntil(() => GameObject.Find("Cockpit_PutIn") == null, 5f, "the put-in tab's end");
				Assert.False(Cockpit().bHide);
			}
		}

		[Fact]
		public void TappingTheShopsBalloonCollectsItsProceedsOnTheHudAndTheServerPaysThem()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				long before = Money(game);
				// The expected proceeds come from the shop template's get_money, so the HUD check
				// does not hard-code a price.
				int proceeds = MapObjectInfo.GetItemFromID(0x120000).get_money;
				Assert.True(Player.Tap("00120000/balloon/ballonShopSalesPrefab(Clone)"));
				// The HUD adds the proceeds at once, before any answer, and the shop goes back to
				// selling.
				Assert.Equal((before + proceeds).ToString(), Label("PlayerInfo/labelMoney"));
				Assert.Equal(MapObjectPutList.State.ShopSale, Map.GetMapObjectFromID(0x120000)[0].state);
				game.WaitScene("Scene_Title");
				// The server paid the same amount before the refused answer sent the client to the
				// title.
				Assert.Equal(before + proceeds, Money(game));
			}
		}

		[Fact]
		public void HarvestingABloomedFlowerEmptiesThePlanterOnBothSides()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				long before = Money(game);
				MapObject planter = Placed(0x110001, MapObjectPutList.State.BlowFlower);
				// Selecting a bloomed planter harvests it: the planter waits for a new seed and
				// the HUD coins rise.
				Assert.True(Player.Send("Scene_GameMain/Map/00110001", "SelectObject"));
				Assert.Equal(MapObjectPutList.State.WaitFlower, planter.state);
				long shown = long.Parse(Label("PlayerInfo/labelMoney"));
				Assert.True(shown > before);
				game.WaitScene("Scene_Title");
				// The server cleared the planter's seed and holds the same coins the HUD showed.
				Assert.Equal(0u, game.Server.Read(Hana, p => p.objects.First(o => o.item_template_id == 0x110001).seed_id));
				Assert.Equal(shown, Money(game));
			}
		}

		/// <summary>The server's object of that template, its timers moved back by its growing (and withering) time: its time is up.</summary>
		static void TimeUp(TestGame game, uint templateId)
		{
			// Sum only forces the query to run over every matching object so that each start_time
			// is moved; its total is Read's unused result. For example, end_time 600 and dead_time
			// 300 move start_time back by 900.
			game.Server.Read(Hana, p => p.objects.Where(o => o.item_template_id == templateId).Sum(o => o.start_time -= o.end_time + o.dead_time));
		}

		[Fact]
		public void AWitheredFlowerIsDumpedByATapAndThePlanterEmptiesOnBothSides()
		{
			using (TestGame game = new TestGame())
			{
				// The timers are moved before entry, so the client loads the flower already past
				// its withering time.
				TimeUp(game, 0x110002);
				game.EnterTown("uuid-hana");
				MapObject planter = Map.GetMapObjectFromID(0x110002)[0];
				game.RunUntil(() => planter.state == MapObjectPutList.State.DeadFlower, 5f, "the flower to wither");
				Assert.True(Player.Send("Scene_GameMain/Map/00110002", "SelectObject"));
				Assert.Equal(MapObjectPutList.State.WaitFlower, planter.state);
				game.WaitScene("Scene_Title");
				Assert.Equal((0u, (byte)0), game.Server.Read(Hana, p => p.objects.Where(o => o.item_template_id == 0x110002).Select(o => (o.seed_id, o.status)).First()));
				// The dump raised the server's dump_dead_count total to 1.
				Assert.Equal(1u, game.Server.Read(Hana, p => p.Total("dump_dead_count")));
			}
		}

		[Fact]
		public void ABuildingWhoseTimeIsUpFinishesByItselfIntoAShopAndTheServerGivesItsExp()
		{
			using (TestGame game = new TestGame())
			{
				TimeUp(game, 0x120002);
				uint exp = game.Server.Read(Hana, p => p.experience);
				game.EnterTownScene("uuid-hana");
				game.RunUntil(() => Map.GetMapObjectFromID(0x120002).Any(o => o.state == MapObjectPutList.State.ShopSale), 5f, "the shop built");
				game.WaitScene("Scene_Title");
				Assert.Equal((byte)0, game.Server.Read(Hana, p => p.objects.First(o => o.item_template_id == 0x120002).status));
				// The finished building adds its template's BuildXP to the server's experience.
				Assert.Equal(exp + (uint)MapObjectInfo.GetItemFromID(0x120002).BuildXP, game.Server.Read(Hana, p => p.experience));
			}
		}

		[Fact]
		public void BuyingPutsTheObjectOnAFreeCellForItsCoins()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				long before = Money(game);
				int objects = game.Server.Read(Hana, p => p.objects.Count);
				// Preselects the template to buy, opens the put menu, and forces the target cell
				// to (20, 20) before deciding.
				PutMenuController.SetPutItemID(0x100002);
				Assert.True(Player.Send("Menus", "GoPutMenu"));
				Player.Frame();
				PutMenuController.itemGrid = new Map.Grid(20, 20);
				Assert.True(Player.Tap("decidePrefab(Clone)"));
				// Both the HUD and the server drop by 300 coins for this template.
				Assert.Equal((before - 300).ToString(), Label("PlayerInfo/labelMoney"));
				Assert.Equal(0x100002, Map.GetMapObjectFromGrid(new Map.Grid(20, 20)).id);
				game.WaitScene("Scene_Title");
				Assert.Equal(before - 300, Money(game));
				Assert.Equal(objects + 1, game.Server.Read(Hana, p => p.objects.Count));
				// The stored index packs the world, x and y as world << 24 | x << 12 | y; for
				// world 0 and cell (20, 20) that gives 81920 + 20 = 81940.
				Assert.Equal(Map.world << 24 | 20 << 12 | 20, game.Server.Read(Hana, p => p.objects.Last().item_index_x_y));
			}
		}

		[Fact]
		public void AnOccupiedCellAndTooFewCoinsAreRefusedBeforeAnyRequest()
		{
			using (TestGame game = new TestGame())
			{
				// 100 coins is below the 300 that the purchase needs, so the second decide is
				// refused.
				game.Server.Read(Hana, p => p.money = 100);
				game.EnterTown("uuid-hana");
				PutMenuController.SetPutItemID(0x100002);
				Assert.True(Player.Send("Menus", "GoPutMenu"));
				Player.Frame();
				// Targets the cell of a placed 0x100001 object, so decide is refused and the put
				// menu stays open.
				PutMenuController.itemGrid = Map.GetMapObjectFromID(0x100001)[0].mapGrid;
				Assert.True(Player.Tap("decidePrefab(Clone)"));
				Assert.Contains("putPrefab(Clone)", Player.Screen());
				PutMenuController.itemGrid = new Map.Grid(20, 20);
				Assert.True(Player.Tap("decidePrefab(Clone)"));
				// The coin popup shows, nothing is placed at (20, 20), and two seconds later the
				// town is still loaded with the server's coins unchanged.
				Assert.Contains("=\"コインが足りません。\"]", Player.Screen());
				Assert.Null(Map.GetMapObjectFromGrid(new Map.Grid(20, 20)));
				Player.Wait(2f);
				Assert.Equal("Scene_GameMain", Application.loadedLevelName);
				Assert.Equal(100L, Money(game));
			}
		}

		/// <summary>The put menu in move mode for the first placed object of that template, as TouchWorld's long press opens it.</summary>
		static MapObject MoveMenu(int templateId)
		{
			MapObject placed = Map.GetMapObjectFromID(templateId)[0];
			PutMenuController.SetMoveMapObject(placed.putData);
			Assert.True(Player.Send("Menus", "GoPutMenu"));
			Player.Frame();
			return placed;
		}

		/// <summary>The main menu's storage box, on its normal tab (old items go at the frame's end).</summary>
		static void StorageBoxNormalTab()
		{
			Assert.True(Player.Send("Menus", "OnClickStorageBox"));
			Player.Frame();
			Assert.True(Player.Send("storageBoxPrefab(Clone)", "OnSelectTabNormal"));
			Player.Frame();
		}

		[Fact]
		public void MovingAndTurningAPlacedObjectSendsItsNewCellAndWay()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				MapObject fence = MoveMenu(0x100001);
				int from = fence.itemIndex;
				PutMenuController.itemGrid = new Map.Grid(20, 20);
				// One rotation before decide; ItemIndex then gives the index of the forced cell.
				Assert.True(Player.Tap("rotatePrefab(Clone)"));
				int to = PutMenuController.ItemIndex();
				Assert.True(Player.Tap("decidePrefab(Clone)"));
				Assert.Same(fence, Map.GetMapObjectFromIndex(to));
				Assert.Equal(1, fence.rotate);
				game.WaitScene("Scene_Title");
				// The server has no object at the old index and stores way_type 1 at the new one.
				Assert.Null(game.Server.Read(Hana, p => p.ObjectAt(from)));
				Assert.Equal((short)1, game.Server.Read(Hana, p => p.ObjectAt(to).way_type));
			}
		}

		[Fact]
		public void TakingAnObjectOutOfStoragePlacesItAndTheServerCountsOneLess()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				StorageBoxNormalTab();
				// The normal tab's item is taken out and placed at the forced cell (20, 20).
				Assert.True(Player.Tap("itemPrefab(Clone)"));
				Player.Frame();
				PutMenuController.itemGrid = new Map.Grid(20, 20);
				Assert.True(Player.Tap("decidePrefab(Clone)"));
				Assert.Equal(0x100002, Map.GetMapObjectFromGrid(new Map.Grid(20, 20)).id);
				// Its stored count drops to 1, and the put menu stays open for another placement.
				Assert.Equal(1, MapObjectWarehouseList.GetItemFromID(0x100002).item_count);
				Assert.NotNull(GameObject.Find("putPrefab(Clone)"));
				game.WaitScene("Scene_Title");
				Assert.Equal(1, game.Server.Read(Hana, p => p.back_objects.First(b => b.item_template_id == 0x100002).count));
				// ItemIndex still reflects the forced cell, so it finds the placed object's server
				// entry.
				Assert.Equal(0x100002u, game.Server.Read(Hana, p => p.ObjectAt(PutMenuController.ItemIndex()).item_template_id));
			}
		}

		[Fact]
		public void SellingAPlacedObjectAfterTheRemoveWindowsYesTakesItOffBothSides()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				int at = MoveMenu(0x100001).itemIndex;
				// Remove opens a confirmation window; its decide button sells the object.
				Assert.True(Player.Tap("removePrefab(Clone)"));
				Assert.True(Player.Tap("removeWindowPrefab(Clone)/Button_decide"));
				Player.Frame();
				Assert.Empty(Map.GetMapObjectFromID(0x100001));
				Assert.Null(GameObject.Find("putPrefab(Clone)"));
				game.WaitScene("Scene_Title");
				Assert.Null(game.Server.Read(Hana, p => p.ObjectAt(at)));
			}
		}

		[Fact]
		public void TheStorageBoxListsStoredObjectsByTabOpensMultiSelectAndAStoredObjectReachesIt()
		{
			using (TestGame game = new TestGame())
			{
				// Count with true returns Hana's stored entry for 0x100003, and its count is set
				// to 1 before entry.
				game.Server.Read(Hana, p => p.Count(p.back_objects, 0x100003, true).count = 1);
				game.EnterTown("uuid-hana");
				StorageBoxNormalTab();
				StorageBoxItem[] items = GameObject.Find("storageBoxPrefab(Clone)").GetComponentsInChildren<StorageBoxItem>();
				// The normal tab shows two items labelled 2 and 1, and only the second shows the
				// special icon.
				Assert.Equal(new[] { "2", "1" }, items.Select(i => i.labelTitle.Text).ToArray());
				Assert.Equal(new[] { false, true }, items.Select(i => i.goIconSpecial.activeSelf).ToArray());
				Assert.True(Player.Send("storageBoxPrefab(Clone)", "OnSelectTabSpecial"));
				Player.Frame();
				// The special tab lists one item, and the shop tab lists none.
				Assert.True(GameObject.Find("storageBoxPrefab(Clone)").GetComponentsInChildren<StorageBoxItem>().Single().goIconSpecial.activeSelf);
				Assert.True(Player.Send("storageBoxPrefab(Clone)", "OnSelectTabShop"));
				Player.Frame();
				Assert.Empty(GameObject.Find("storageBoxPrefab(Clone)").GetComponentsInChildren<StorageBoxItem>());

				// Multi-select replaces the storage box window under Menus.
				Assert.True(Player.Send("storageBoxPrefab(Clone)", "OnClickMultiSelect"));
				Player.Frame();
				Assert.NotNull(GameObject.Find("Menus/storageBoxMultiSelectPrefab(Clone)"));
				Assert.Null(GameObject.Find("Menus/storageBoxPrefab(Clone)"));

				// storing goes through the same StoreBoxStock from the put menu's warehouse button (move mode)
				Assert.True(Player.Send("storageBoxMultiSelectPrefab(Clone)", "OnClickBack"));
				PutMenuController.SetMoveMapObject(Map.GetMapObjectFromID(0x130001)[0].putData);
				Assert.True(Player.Send("Menus", "GoPutMenu"));
				Player.Frame();
				// The warehouse button stores the moved 0x130001: one object of that template
				// stays placed and one is counted in storage.
				Assert.True(Player.Tap("warehousePrefab(Clone)"));
				Assert.Single(Map.GetMapObjectFromID(0x130001));
				Assert.Equal(1, MapObjectWarehouseList.GetItemFromID(0x130001).item_count);
				game.WaitScene("Scene_Title");
				Assert.Equal(1, game.Server.Read(Hana, p => p.back_objects.First(b => b.item_template_id == 0x130001).count));
			}
		}

		[Fact]
		public void TheMultiSelectBoxStoresEachObjectTappedOnTheMap()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				Assert.True(Player.Send("Menus", "OnClickStorageBox"));
				Player.Frame();
				Assert.True(Player.Send("storageBoxPrefab(Clone)", "OnClickMultiSelect"));
				Player.Frame();
				Camera camera = GameObject.Find("Camera (Game)").GetComponent<Camera>();
				foreach (int id in new[] { 0x100001, 0x110000 })
				{
					Vector3 screen = camera.WorldToScreenPoint(Map.GetMapObjectFromID(id)[0].transform.position);
					UICamera.lastTouchPosition = new Vector2(screen.x, screen.y);
					// Each tap on the multi-select window stores the map object under the last
					// touch position.
					Assert.True(Player.Tap("storageBoxMultiSelectPrefab(Clone)"));
					Player.Frame();
					Assert.Empty(Map.GetMapObjectFromID(id));
					Assert.Equal(1, MapObjectWarehouseList.GetItemFromID(id).item_count);
				}
				game.WaitScene("Scene_Title");
				// The server counts one stored object of each template and has none of either
				// placed; the array keeps the order of back_objects.
				Assert.Equal(new[] { 1, 1 }, game.Server.Read(Hana, p => p.back_objects.Where(b => b.item_template_id == 0x100001 || b.item_template_id == 0x110000).Select(b => b.count).ToArray()));
				Assert.False(game.Server.Read(Hana, p => p.objects.Any(o => o.item_template_id == 0x100001 || o.item_template_id == 0x110000)));
			}
		}
	}
}
