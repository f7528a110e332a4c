// The game server's stand-in: the town's objects (buy, set, move, delete, push/pop to the back), planters, shops and house decorations.
using System;
using System.Collections.Generic;
using System.Linq;
using Talrora.Net;

namespace GameServer
{
	public static partial class Handlers
	{
		private static void Objects(Dictionary<string, Func<Call, Reply>> h)
		{
			h["buy_object"] = BuyObject;
			h["payment_object"] = BuyObject;
			h["set_object"] = c =>
			{
				var p = c.Player;
				uint id = c.UInt("item_template_id");
				var back = p.Count(p.back_objects, id, false);
				if (back == null || back.count <= 0)
				{
					return c.Fail(ServerResultCode.UnOwn);
				}
				var placed = Place(c, id, c.Int("item_index_x_y"), (short)c.Int("way"), true);
				if (placed == null)
				{
					return c.Fail(Results.Occupied);
				}
				back.count--;
				return c.Ok(ListOf(p, id), Blocks.BackObjectList(p));
			};
			h["end_set_object"] = c => EndBuilding(c, false);
			h["payment_end_set_object"] = c => EndBuilding(c, true);
			h["move_object"] = c =>
			{
				var p = c.Player;
				uint id = c.UInt("item_template_id");
				int from = c.Int("old_item_index_x_y"), to = c.Int("new_item_index_x_y");
				short way = (short)c.Int("way");
				var o = p.ObjectAt(from);
				if (o == null || o.item_template_id != id)
				{
					return c.Fail(Results.NoObject);
				}
				if (Blocking(c, id, to, way, o) != null)
				{
					return c.Fail(Results.Occupied);
				}
				o.item_index_x_y = to;
				o.way_type = way;
				p.AddTotal("move_object_count", 1);
				return c.Ok(ListOf(p, id));
			};
			h["delete_object"] = c =>
			{
				var o = Placed(c);
				if (o == null)
				{
					return c.Fail(Results.NoObject);
				}
				if (Master.Field(c.Master.ObjectInfo(o.item_template_id), "sell_flag") == 0)
				{
					return c.Fail(Results.BadParameter);
				}
				c.Player.objects.Remove(o);
				return c.Ok(ListOf(c.Player, o.item_template_id));
			};
			h["push_object"] = c =>
			{
				var p = c.Player;
				var o = Placed(c);
				if (o == null || o.status == Building)
				{
					return c.Fail(Results.NoObject);
				}
				if (Master.Field(c.Master.ObjectInfo(o.item_template_id), "back_flag") == 1)
				{
					return c.Fail(Results.BadParameter);
				}
				p.objects.Remove(o);
				p.Count(p.back_objects, o.item_template_id, true).count++;
				return c.Ok(ListOf(p, o.item_template_id), Blocks.BackObjectList(p));
			};
			h["pop_object"] = h["set_object"];
			h["buy_seed"] = c => Sow(c, false);
			h["payment_seed"] = c => Sow(c, true);
			h["harvest_flower"] = c => Harvest(c, false);
			h["payment_harvest_flower"] = c =>
			{
				var p = c.Player;
				var o = Placed(c);
				int now = c.Time;
				if (o == null || o.status != PlanterGrowing || o.seed_id != c.UInt("seed_id") || now >= o.start_time + o.end_time)
				{
					return c.Fail(Results.NoObject);
				}
				var seed = c.Master.Row("tm_seed_info", "item_template_id", o.seed_id);
				if (!Rules.Spend(p, 0, Rules.RushTickets(Master.Field(seed, "get_now_payment"), o.start_time, o.start_time + o.end_time, now)))
				{
					return c.Fail(Results.NotEnoughTickets);
				}
				int end = Math.Max(0, now - o.start_time);
				o.dead_time += o.end_time - end;
				o.end_time = end;
				return c.Ok(Blocks.PlanterList(p), Blocks.PlayerInfo(p));
			};
			h["dump_dead_flower"] = c =>
			{
				var o = Placed(c);
				if (o == null || o.status != PlanterGrowing || c.Time < o.start_time + o.end_time + o.dead_time)
				{
					return c.Fail(Results.NoObject);
				}
				EmptyPlanter(o);
				c.Player.AddTotal("dump_dead_count", 1);
				return c.Ok(Blocks.PlanterList(c.Player));
			};
			h["payment_dump_dead_flower"] = c => Harvest(c, true);
			h["receive_proceeds"] = ReceiveProceeds;
			h["payment_receive_proceeds"] = RushProceeds;
			h["lvup_shop"] = LevelUpShop;
			h["payment_lvup_shop"] = LevelUpShop;
			h["buy_decoration"] = c => Decorate(c, true);
			h["payment_decoration"] = c => Decorate(c, true);
			h["change_decoration"] = c => Decorate(c, false);
		}

		/// <summary>Planter status: 0 empty, 3 growing (planter_info.status as MapObjectPutList.SetPlanterInfo reads it).</summary>
		private const byte PlanterGrowing = 3;
		/// <summary>Shop and object status: 1 being built, 0 done.</summary>
		private const byte Building = 1;

		/// <summary>The object at the posted item_index_x_y, if its template is the posted one.</summary>
		private static PlacedObject Placed(Call c)
		{
			var o = c.Player.ObjectAt(c.Int("item_index_x_y"));
			return o != null && o.item_template_id == c.UInt("item_template_id") ? o : null;
		}

		/// <summary>The list block the client reads objects of this template's kind from (MapObjectPutList.Load): planters, shops,
		/// houses, the minigame building (puzzle list); decorations, the airship and carpets are in the object list.</summary>
		private static object[] ListOf(PlayerState p, uint templateId)
		{
			switch (PlacedObject.KindOf(templateId))
			{
			case PlacedObject.Planter: return Blocks.PlanterList(p);
			case PlacedObject.Shop: return Blocks.ShopList(p);
			case PlacedObject.House: return Blocks.HouseList(p);
			case PlacedObject.Minigame: return Blocks.PuzzleList(p);
			default: return Blocks.ObjectList(p);
			}
		}

		/// <summary>The cells an object covers: GridWidth x GridHeight from its cell, swapped when turned (Map.CellCreate).</summary>
		private static (int world, int x, int y, int w, int h) Area(Master m, uint templateId, int itemIndexXY, short way)
		{
			var info = m.ObjectInfo(templateId);
			int w = Math.Max(1, (int)Master.Field(info, "GridWidth")), h = Math.Max(1, (int)Master.Field(info, "GridHeight"));
			var (world, x, y) = PlacedObject.Cell(itemIndexXY);
			return way == 0 ? (world, x, y, w, h) : (world, x, y, h, w);
		}

		/// <summary>The object (other than <paramref name="except"/>) on any cell this one would cover, or null.</summary>
		private static PlacedObject Blocking(Call c, uint templateId, int itemIndexXY, short way, PlacedObject except)
		{
			var a = Area(c.Master, templateId, itemIndexXY, way);
			return c.Player.objects.FirstOrDefault(o =>
			{
				if (o == except)
				{
					return false;
				}
				var b = Area(c.Master, o.item_template_id, o.item_index_x_y, o.way_type);
				return a.world == b.world && a.x < b.x + b.w && b.x < a.x + a.w && a.y < b.y + b.h && b.y < a.y + a.h;
			});
		}

		/// <summary>Puts an object on free cells (null if one is taken). Stored ones come back built (MapObject.BuildCompletion); bought
		/// or presented ones with a BuildTime are built first, the others stand at once and give their BuildXP (PutMenuController).</summary>
		private static PlacedObject Place(Call c, uint templateId, int itemIndexXY, short way, bool stored)
		{
			var p = c.Player;
			if (Blocking(c, templateId, itemIndexXY, way, null) != null)
			{
				return null;
			}
			var info = c.Master.ObjectInfo(templateId);
			var o = new PlacedObject { item_template_id = templateId, item_index_x_y = itemIndexXY, way_type = way };
			long buildTime = Master.Field(info, "BuildTime");
			if (!stored && buildTime > 0)
			{
				o.status = Building;
				o.start_time = c.Time;
				o.end_time = (int)buildTime;
			}
			else
			{
				Complete(o, info, c.Time);
				if (!stored)
				{
					Rules.Gain(p, 0, 0, 0, Master.Field(info, "BuildXP"));
				}
			}
			p.objects.Add(o);
			return o;
		}

		/// <summary>A finished object as MapObject.BuildCompletion leaves it: a shop starts selling (get_time), the others just stand.</summary>
		private static void Complete(PlacedObject o, System.Text.Json.JsonElement? info, int now)
		{
			o.status = 0;
			o.start_time = PlacedObject.KindOf(o.item_template_id) == PlacedObject.Shop ? now : 0;
			o.end_time = PlacedObject.KindOf(o.item_template_id) == PlacedObject.Shop ? (int)Master.Field(info, "get_time") : 0;
		}

		/// <summary>How many of a template and its rank-ups the player has, placed and stored (MapObjectPutList.GetItemBuildCount).</summary>
		private static int Owned(Call c, uint templateId)
		{
			var p = c.Player;
			int count = 0;
			for (int step = 0; templateId != 0 && step < 16; step++)
			{
				uint id = templateId;
				count += p.objects.Count(o => o.item_template_id == id) + Math.Max(0, p.Count(p.back_objects, id, false)?.count ?? 0);
				templateId = (uint)Master.Field(c.Master.ObjectInfo(id), "next_item_template_id");
			}
			return count;
		}

		/// <summary>An item the town level has unlocked (tm_unlock_trigger_info, unlock_type 0: the level; no row: always).</summary>
		private static bool Unlocked(Call c, uint templateId)
		{
			var row = c.Master.Row("tm_unlock_trigger_info", "itemID", templateId);
			return row == null || Master.Field(row, "unlock_type") != 0 || c.Player.town_level >= Master.Field(row, "unlock_value");
		}

		/// <summary>buy_object / payment_object: the catalogue's CoinPrice and PayPrice, as the client takes them.</summary>
		private static Reply BuyObject(Call c)
		{
			var p = c.Player;
			uint id = c.UInt("item_template_id");
			int at = c.Int("item_index_x_y");
			short way = (short)c.Int("way");
			var info = c.Master.ObjectInfo(id);
			if (info == null || !Unlocked(c, id) || Owned(c, id) >= Master.Field(info, "set_max"))
			{
				return c.Fail(Results.BadParameter);
			}
			if (Blocking(c, id, at, way, null) != null)
			{
				return c.Fail(Results.Occupied);
			}
			if (!Rules.Buy(p, info))
			{
				return c.Fail(Results.TooFew(p.ticket < Master.Field(info, "PayPrice")));
			}
			Place(c, id, at, way, false);
			p.AddTotal("buy_object_count", 1);
			return c.Ok(ListOf(p, id), Blocks.PlayerInfo(p));
		}

		/// <summary>end_set_object when the build time is over; payment_end_set_object earlier, for end_payment's share of the time left.</summary>
		private static Reply EndBuilding(Call c, bool withTickets)
		{
			var p = c.Player;
			var o = Placed(c);
			int now = c.Time;
			if (o == null || o.status != Building || (!withTickets && now < o.start_time + o.end_time))
			{
				return c.Fail(Results.NoObject);
			}
			var info = c.Master.ObjectInfo(o.item_template_id);
			if (withTickets && !Rules.Spend(p, 0, Rules.RushTickets(Master.Field(info, "end_payment"), o.start_time, o.start_time + o.end_time, now)))
			{
				return c.Fail(Results.NotEnoughTickets);
			}
			Complete(o, info, now);
			Rules.Gain(p, 0, 0, 0, Master.Field(info, "BuildXP"));
			return c.Ok(ListOf(p, o.item_template_id), Blocks.PlayerInfo(p));
		}

		/// <summary>buy_seed (price in coins) / payment_seed (payment in tickets); the planter's GROW_TIME_DOWN boost and the magic
		/// watering can (exchange_flag: a ticket piece, half the time) shorten the growing, as MapObject.BuySeed does.</summary>
		private static Reply Sow(Call c, bool withTickets)
		{
			var p = c.Player;
			var o = Placed(c);
			if (o == null || PlacedObject.KindOf(o.item_template_id) != PlacedObject.Planter || o.status == Building)
			{
				return c.Fail(Results.NoObject);
			}
			if (o.status == PlanterGrowing)
			{
				return c.Fail(Results.Occupied);
			}
			uint seedId = c.UInt("seed_id");
			var seed = c.Master.Row("tm_seed_info", "item_template_id", seedId);
			bool magicCan = c.Int("exchange_flag") != 0;
			if (seed == null || !Unlocked(c, seedId))
			{
				return c.Fail(Results.BadParameter);
			}
			if (magicCan && p.ticket_piece == 0)
			{
				return c.Fail(Results.NotEnoughTickets);
			}
			if (!Rules.Pay(p, seed, withTickets))
			{
				return c.Fail(Results.TooFew(withTickets));
			}
			if (magicCan)
			{
				p.ticket_piece--;
			}
			var planter = c.Master.ObjectInfo(o.item_template_id);
			int grow = (int)Master.Field(seed, "grow_time");
			if (Master.Field(planter, "boostType") == Boost.GrowTimeDown)
			{
				grow = grow * (int)Master.Field(planter, "boostValue") / 100;
			}
			if (magicCan)
			{
				grow /= 2;
			}
			o.status = PlanterGrowing;
			o.seed_id = seedId;
			o.start_time = c.Time;
			o.end_time = grow;
			o.dead_time = (int)Master.Field(seed, "dead_time");
			return c.Ok(Blocks.PlanterList(p), Blocks.PlayerInfo(p));
		}

		/// <summary>The planter boosts (MapObjectInfo.Boost_Type).</summary>
		private static class Boost
		{
			public const long GrowTimeDown = 1;
			public const long ExpUp = 3;
			public const long MoneyUp = 4;
		}

		/// <summary>harvest_flower once bloomed: the seed's get_money and get_exp, with the planter's EXP_UP/MONEY_UP boost;
		/// payment_dump_dead_flower (a withered flower saved with tickets) harvests too.</summary>
		private static Reply Harvest(Call c, bool withTickets)
		{
			var p = c.Player;
			var o = Placed(c);
			if (o == null || o.status != PlanterGrowing || o.seed_id != c.UInt("seed_id") || c.Time < o.start_time + o.end_time)
			{
				return c.Fail(Results.NoObject);
			}
			var seed = c.Master.Row("tm_seed_info", "item_template_id", o.seed_id);
			if (withTickets && !Rules.Spend(p, 0, Master.Field(seed, "payment")))
			{
				return c.Fail(Results.NotEnoughTickets);
			}
			var planter = c.Master.ObjectInfo(o.item_template_id);
			long money = Master.Field(seed, "get_money"), exp = Master.Field(seed, "get_exp"), boost = Master.Field(planter, "boostType");
			if (boost == Boost.ExpUp)
			{
				exp = exp * Master.Field(planter, "boostValue") / 100;
			}
			else if (boost == Boost.MoneyUp)
			{
				money = money * Master.Field(planter, "boostValue") / 100;
			}
			Rules.Gain(p, money, 0, 0, exp);
			p.Count(p.picture_book, o.seed_id, true).count++;
			p.AddTotal("harvest_count", 1);
			p.AddTotal("harvest_money", (uint)money);
			EmptyPlanter(o);
			return c.Ok(Blocks.PlanterList(p), Blocks.PlayerInfo(p), Blocks.PictureBookList(p));
		}

		private static void EmptyPlanter(PlacedObject o)
		{
			o.status = 0;
			o.seed_id = 0;
			o.start_time = 0;
			o.end_time = 0;
			o.dead_time = 0;
		}

		/// <summary>A built shop of the posted template at the posted cell, or null.</summary>
		private static PlacedObject PlacedShop(Call c)
		{
			var o = Placed(c);
			return o != null && o.status != Building && PlacedObject.KindOf(o.item_template_id) == PlacedObject.Shop ? o : null;
		}

		/// <summary>receive_proceeds once the sale time is over: get_money and get_exp, and the next sale starts (MapObject.SelectObject).</summary>
		private static Reply ReceiveProceeds(Call c)
		{
			var p = c.Player;
			var o = PlacedShop(c);
			int now = c.Time;
			if (o == null || now < o.start_time + o.end_time)
			{
				return c.Fail(Results.NoObject);
			}
			var info = c.Master.ObjectInfo(o.item_template_id);
			long money = Master.Field(info, "get_money");
			Rules.Gain(p, money, 0, 0, Master.Field(info, "get_exp"));
			o.start_time = now;
			o.end_time = (int)Master.Field(info, "get_time");
			p.AddTotal("receive_proceeds_count", 1);
			p.AddTotal("receive_proceeds_money", (uint)money);
			return c.Ok(Blocks.ShopList(p), Blocks.PlayerInfo(p));
		}

		/// <summary>payment_receive_proceeds: ends the sale now for get_now_payment's share of the time left (SubWindowStore.OnEndTime);
		/// the proceeds are then received as usual.</summary>
		private static Reply RushProceeds(Call c)
		{
			var p = c.Player;
			var o = PlacedShop(c);
			int now = c.Time;
			if (o == null || now >= o.start_time + o.end_time)
			{
				return c.Fail(Results.NoObject);
			}
			var info = c.Master.ObjectInfo(o.item_template_id);
			if (!Rules.Spend(p, 0, Rules.RushTickets(Master.Field(info, "get_now_payment"), o.start_time, o.start_time + o.end_time, now)))
			{
				return c.Fail(Results.NotEnoughTickets);
			}
			o.end_time = Math.Max(0, now - o.start_time);
			return c.Ok(Blocks.ShopList(p), Blocks.PlayerInfo(p));
		}

		/// <summary>lvup_shop / payment_lvup_shop: the shop becomes its next_item_template_id for that one's CoinPrice/PayPrice, built
		/// again for its BuildTime (else selling at once), as MapObject.Rankup does.</summary>
		private static Reply LevelUpShop(Call c)
		{
			var p = c.Player;
			var o = PlacedShop(c);
			if (o == null)
			{
				return c.Fail(Results.NoObject);
			}
			uint next = (uint)Master.Field(c.Master.ObjectInfo(o.item_template_id), "next_item_template_id");
			var info = c.Master.ObjectInfo(next);
			if (info == null || !Unlocked(c, next))
			{
				return c.Fail(Results.BadParameter);
			}
			if (!Rules.Buy(p, info))
			{
				return c.Fail(Results.TooFew(p.ticket < Master.Field(info, "PayPrice")));
			}
			o.item_template_id = next;
			long buildTime = Master.Field(info, "BuildTime");
			if (buildTime > 0)
			{
				o.status = Building;
				o.start_time = c.Time;
				o.end_time = (int)buildTime;
			}
			else
			{
				Complete(o, info, c.Time);
			}
			return c.Ok(Blocks.ShopList(p), Blocks.PlayerInfo(p));
		}

		/// <summary>buy/payment/change_decoration: the house of the posted template wearing old_decoration_id gets the roof decoration_id,
		/// one of its character's (tm_decoration_info); a roof not owned yet is bought for its CoinPrice/PayPrice (SubWindowHouse).</summary>
		private static Reply Decorate(Call c, bool buy)
		{
			var p = c.Player;
			uint house = c.UInt("item_template_id"), deco = c.UInt("decoration_id"), old = c.UInt("old_decoration_id");
			var target = p.objects.FirstOrDefault(o => o.item_template_id == house && PlacedObject.KindOf(house) == PlacedObject.House
				&& o.decoration_id == old);
			if (target == null)
			{
				return c.Fail(Results.NoObject);
			}
			var roof = c.Master.Row("tm_decoration_info", "item_template_id", deco);
			if (deco != 0 && (roof == null || Master.Field(roof, "character_id") != Master.Field(c.Master.ObjectInfo(house), "character_id")))
			{
				return c.Fail(Results.BadParameter);
			}
			bool owned = deco == 0 || p.decorations.Contains(deco);
			if (!buy && !owned)
			{
				return c.Fail(ServerResultCode.UnOwn);
			}
			if (buy && !owned)
			{
				var info = c.Master.ObjectInfo(deco);
				if (!Unlocked(c, deco))
				{
					return c.Fail(Results.BadParameter);
				}
				if (!Rules.Buy(p, info))
				{
					return c.Fail(Results.TooFew(p.ticket < Master.Field(info, "PayPrice")));
				}
				p.decorations.Add(deco);
			}
			target.decoration_id = deco;
			return c.Ok(Blocks.HouseList(p), Blocks.DecorationList(p), Blocks.PlayerInfo(p));
		}
	}
}
