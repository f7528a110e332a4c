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
			h["buy_object"] = c => BuyObject(c, false);
			h["payment_object"] = c => BuyObject(c, true);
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
				var o = p.ObjectAt(from);
				if (o == null || o.item_template_id != id)
				{
					return c.Fail(Results.NoObject);
				}
				if (to != from && p.ObjectAt(to) != null)
				{
					return c.Fail(Results.Occupied);
				}
				o.item_index_x_y = to;
				o.way_type = (short)c.Int("way");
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
				c.Player.objects.Remove(o);
				return c.Ok(ListOf(c.Player, o.item_template_id));
			};
			h["push_object"] = c =>
			{
				var p = c.Player;
				var o = Placed(c);
				if (o == null)
				{
					return c.Fail(Results.NoObject);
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
				if (o == null || o.status != PlanterGrowing || o.seed_id != c.UInt("seed_id"))
				{
					return c.Fail(Results.NoObject);
				}
				var seed = c.Master.Row("tm_seed_info", "item_template_id", o.seed_id);
				if (!Rules.Spend(p, 0, Master.Field(seed, "get_now_payment")))
				{
					return c.Fail(Results.NotEnoughTickets);
				}
				int now = c.Int("time") > 0 ? c.Int("time") : Call.Now;
				o.end_time = Math.Max(0, now - o.start_time);
				return c.Ok(Blocks.PlanterList(p), Blocks.PlayerInfo(p));
			};
			h["dump_dead_flower"] = c =>
			{
				var o = Placed(c);
				if (o == null || o.status != PlanterGrowing)
				{
					return c.Fail(Results.NoObject);
				}
				EmptyPlanter(o);
				c.Player.AddTotal("dump_dead_count", 1);
				return c.Ok(Blocks.PlanterList(c.Player));
			};
			h["payment_dump_dead_flower"] = c => Harvest(c, true);
			h["receive_proceeds"] = c => ReceiveProceeds(c, false);
			h["payment_receive_proceeds"] = c => ReceiveProceeds(c, true);
			h["lvup_shop"] = c => LevelUpShop(c, false);
			h["payment_lvup_shop"] = c => LevelUpShop(c, true);
			h["buy_decoration"] = c => Decorate(c, true, false);
			h["payment_decoration"] = c => Decorate(c, true, true);
			h["change_decoration"] = c => Decorate(c, false, false);
		}

		/// <summary>Planter status: 0 empty, 3 growing (planter_info.status as MapObjectPutList.SetPlanterInfo reads it).</summary>
		private const byte PlanterGrowing = 3;
		/// <summary>Shop and decoration status: 1 being built, 0 done.</summary>
		private const byte Building = 1;

		/// <summary>The object at the posted item_index_x_y, if its template is the posted one.</summary>
		private static PlacedObject Placed(Call c)
		{
			var o = c.Player.ObjectAt(c.Int("item_index_x_y"));
			return o != null && o.item_template_id == c.UInt("item_template_id") ? o : null;
		}

		/// <summary>The list block that holds objects of this template's kind.</summary>
		private static object[] ListOf(PlayerState p, uint templateId)
		{
			switch (PlacedObject.KindOf(templateId))
			{
			case PlacedObject.Planter: return Blocks.PlanterList(p);
			case PlacedObject.House: return Blocks.HouseList(p);
			case PlacedObject.Carpet: return Blocks.PuzzleList(p);
			case PlacedObject.Decoration: return Blocks.ObjectList(p);
			default: return Blocks.ShopList(p);
			}
		}

		/// <summary>Puts an object on a free cell (null if the cell is taken); bought shops and decorations start being built.</summary>
		private static PlacedObject Place(Call c, uint templateId, int itemIndexXY, short way, bool owned)
		{
			var p = c.Player;
			if (p.ObjectAt(itemIndexXY) != null)
			{
				return null;
			}
			int kind = PlacedObject.KindOf(templateId);
			bool built = owned || kind == PlacedObject.Planter || kind == PlacedObject.House || kind == PlacedObject.Carpet;
			var o = new PlacedObject
			{
				item_template_id = templateId,
				item_index_x_y = itemIndexXY,
				way_type = way,
				status = built ? (byte)0 : Building,
				start_time = c.Int("time") > 0 ? c.Int("time") : Call.Now,
			};
			p.objects.Add(o);
			return o;
		}

		private static Reply BuyObject(Call c, bool withTickets)
		{
			var p = c.Player;
			uint id = c.UInt("item_template_id");
			int at = c.Int("item_index_x_y");
			if (p.ObjectAt(at) != null)
			{
				return c.Fail(Results.Occupied);
			}
			var row = c.Master.Row("tm_npc_shop_list", "item_template_id", id);
			if (!Rules.Pay(p, row, withTickets))
			{
				return c.Fail(Results.TooFew(withTickets));
			}
			Place(c, id, at, (short)c.Int("way"), false);
			p.AddTotal("buy_object_count", 1);
			return c.Ok(ListOf(p, id), Blocks.PlayerInfo(p));
		}

		private static Reply EndBuilding(Call c, bool withTickets)
		{
			var p = c.Player;
			var o = Placed(c);
			if (o == null || o.status != Building)
			{
				return c.Fail(Results.NoObject);
			}
			if (withTickets && !Rules.Spend(p, 0, Master.Field(c.Master.Row("tm_npc_shop_list", "item_template_id", o.item_template_id), "end_payment")))
			{
				return c.Fail(Results.NotEnoughTickets);
			}
			o.status = 0;
			o.start_time = c.Int("time") > 0 ? c.Int("time") : Call.Now;
			o.end_time = (int)Master.Field(c.Master.Row("tm_shop_info", "item_template_id", o.item_template_id), "get_time");
			return c.Ok(ListOf(p, o.item_template_id), Blocks.PlayerInfo(p));
		}

		private static Reply Sow(Call c, bool withTickets)
		{
			var p = c.Player;
			var o = Placed(c);
			if (o == null || PlacedObject.KindOf(o.item_template_id) != PlacedObject.Planter)
			{
				return c.Fail(Results.NoObject);
			}
			if (o.status == PlanterGrowing)
			{
				return c.Fail(Results.Occupied);
			}
			uint seedId = c.UInt("seed_id");
			var seed = c.Master.Row("tm_seed_info", "item_template_id", seedId);
			if (!Rules.Pay(p, seed, withTickets))
			{
				return c.Fail(Results.TooFew(withTickets));
			}
			if (c.Int("exchange_flag") != 0)
			{
				if (p.ticket_piece == 0)
				{
					return c.Fail(Results.NotEnoughTickets);
				}
				p.ticket_piece--;
			}
			o.status = PlanterGrowing;
			o.seed_id = seedId;
			o.start_time = c.Int("time") > 0 ? c.Int("time") : Call.Now;
			o.end_time = c.Int("exchange_flag") != 0 ? 0 : (int)Master.Field(seed, "grow_time");
			o.dead_time = (int)Master.Field(seed, "dead_time");
			return c.Ok(Blocks.PlanterList(p), Blocks.PlayerInfo(p));
		}

		/// <summary>harvest_flower; payment_dump_dead_flower (a withered flower saved with tickets) harvests too.</summary>
		private static Reply Harvest(Call c, bool withTickets)
		{
			var p = c.Player;
			var o = Placed(c);
			if (o == null || o.status != PlanterGrowing || o.seed_id != c.UInt("seed_id"))
			{
				return c.Fail(Results.NoObject);
			}
			var seed = c.Master.Row("tm_seed_info", "item_template_id", o.seed_id);
			if (withTickets && !Rules.Spend(p, 0, Master.Field(seed, "payment")))
			{
				return c.Fail(Results.NotEnoughTickets);
			}
			long money = Master.Field(seed, "get_money");
			Rules.Gain(p, money, 0, 0, Master.Field(seed, "get_exp"));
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

		private static Reply ReceiveProceeds(Call c, bool withTickets)
		{
			var p = c.Player;
			var o = Placed(c);
			if (o == null || o.status == Building)
			{
				return c.Fail(Results.NoObject);
			}
			var shop = c.Master.Row("tm_shop_info", "item_template_id", o.item_template_id);
			if (withTickets && !Rules.Spend(p, 0, Master.Field(shop, "get_now_payment")))
			{
				return c.Fail(Results.NotEnoughTickets);
			}
			long money = Master.Field(shop, "get_money");
			Rules.Gain(p, money, 0, 0, Master.Field(shop, "get_exp"));
			o.start_time = c.Int("time") > 0 ? c.Int("time") : Call.Now;
			p.AddTotal("receive_proceeds_count", 1);
			p.AddTotal("receive_proceeds_money", (uint)money);
			return c.Ok(Blocks.ShopList(p), Blocks.PlayerInfo(p));
		}

		/// <summary>A shop's next grade is the next template id (the grade is its low nibble); it is built again.</summary>
		private static Reply LevelUpShop(Call c, bool withTickets)
		{
			var p = c.Player;
			var o = Placed(c);
			if (o == null || o.status == Building)
			{
				return c.Fail(Results.NoObject);
			}
			uint next = o.item_template_id + 1;
			var row = c.Master.Row("tm_npc_shop_list", "item_template_id", next);
			if (!Rules.Pay(p, row, withTickets))
			{
				return c.Fail(Results.TooFew(withTickets));
			}
			o.item_template_id = next;
			o.status = Building;
			o.start_time = c.Int("time") > 0 ? c.Int("time") : Call.Now;
			return c.Ok(Blocks.ShopList(p), Blocks.PlayerInfo(p));
		}

		/// <summary>buy/payment/change_decoration: the houses of the posted template wearing old_decoration_id get decoration_id.</summary>
		private static Reply Decorate(Call c, bool buy, bool withTickets)
		{
			var p = c.Player;
			uint house = c.UInt("item_template_id"), deco = c.UInt("decoration_id"), old = c.UInt("old_decoration_id");
			var houses = p.objects.Where(o => o.item_template_id == house && o.decoration_id == old).ToList();
			if (houses.Count == 0)
			{
				return c.Fail(Results.NoObject);
			}
			if (!buy)
			{
				if (deco != 0 && !p.decorations.Contains(deco))
				{
					return c.Fail(ServerResultCode.UnOwn);
				}
			}
			else
			{
				var row = c.Master.Row("tm_decoration_info", "item_template_id", deco) ?? c.Master.Row("tm_npc_shop_list", "item_template_id", deco);
				if (!Rules.Pay(p, row, withTickets))
				{
					return c.Fail(Results.TooFew(withTickets));
				}
				if (!p.decorations.Contains(deco))
				{
					p.decorations.Add(deco);
				}
			}
			houses[0].decoration_id = deco;
			return c.Ok(Blocks.HouseList(p), Blocks.DecorationList(p), Blocks.PlayerInfo(p));
		}
	}
}
