// The game server's stand-in: the town (level, size-up), its lists, quests and the character tap bonus.
using System;
using System.Collections.Generic;
using System.Linq;
using Talrora.Net;

namespace GameServer
{
	public static partial class Handlers
	{
		private static void Town(Dictionary<string, Func<Call, Reply>> h)
		{
			h["get_town_info"] = c => c.Ok(Blocks.TownInfo(c.Player, c.Master));
			h["get_object_list"] = c => c.Ok(Blocks.ObjectList(c.Player));
			h["get_planter_list"] = c => c.Ok(Blocks.PlanterList(c.Player));
			h["get_shop_list"] = c => c.Ok(Blocks.ShopList(c.Player));
			h["get_puzzle_list"] = c => c.Ok(Blocks.PuzzleList(c.Player));
			h["get_house_list"] = c => c.Ok(Blocks.HouseList(c.Player));
			h["get_decoration_list"] = c => c.Ok(Blocks.DecorationList(c.Player));
			h["get_back_object_list"] = c => c.Ok(Blocks.BackObjectList(c.Player));
			h["get_quest_list"] = c => c.Ok(Blocks.QuestList(c.Player));
			h["get_harvest_list"] = c => c.Ok(Blocks.PictureBookList(c.Player));
			h["lvup_town"] = c =>
			{
				if (!Levels.LevelUp(c.Player, c.Master))
				{
					return c.Fail(Results.BadParameter);
				}
				return c.Ok(Blocks.TownInfo(c.Player, c.Master), Blocks.PlayerInfo(c.Player));
			};
			h["buy_sizeup_town"] = c => StartSizeup(c, false);
			h["payment_sizeup_town"] = c => StartSizeup(c, true);
			h["end_sizeup_town"] = c => EndSizeup(c, false);
			h["payment_end_sizeup_town"] = c => EndSizeup(c, true);
			h["character_tap_bonus"] = c =>
			{
				var row = c.Master.Row("tm_character_tap_bonus_info", "bonus_id", c.Int("bonus_id"));
				long money = Master.Field(row, "get_money");
				Rules.Gain(c.Player, money, 0, 0, Master.Field(row, "get_exp"));
				c.Player.AddTotal("character_tap_count", 1);
				c.Player.AddTotal("character_tap_money", (uint)money);
				return c.Ok(Blocks.PlayerInfo(c.Player));
			};
			h["quest_clear"] = c =>
			{
				var p = c.Player;
				uint id = c.UInt("quest_id");
				var quest = p.quests.FirstOrDefault(q => q.quest_id == id);
				if (quest == null)
				{
					quest = new QuestState { quest_id = id, status = 1 };
					p.quests.Add(quest);
				}
				if (quest.status != 1)
				{
					return c.Fail(Results.AlreadyDone);
				}
				int now = Call.Now;
				quest.status = 2;
				quest.clear_count++;
				quest.new_clear_time = now;
				if (quest.first_clear_time == 0)
				{
					quest.first_clear_time = now;
				}
				var row = c.Master.Row("tm_quest_list", "quest_id", id);
				Rules.Gain(p, Master.Field(row, "get_money"), Master.Field(row, "get_ticket"), 0, Master.Field(row, "get_exp"));
				uint item = (uint)Master.Field(row, "get_item");
				if (item != 0)
				{
					p.Count(p.back_objects, item, true).count += (int)Math.Max(1, Master.Field(row, "get_item_count"));
				}
				return c.Ok(Blocks.QuestList(p), Blocks.PlayerInfo(p), Blocks.TownInfo(p, c.Master), Blocks.BackObjectList(p));
			};
		}

		private static Reply StartSizeup(Call c, bool withTickets)
		{
			var p = c.Player;
			int world = c.Int("size_flag");
			if (world < 1 || world > 31 || (p.sizeup_flag & (1u << (world - 1))) != 0 || p.now_sizeup_pos != 0)
			{
				return c.Fail(Results.BadParameter);
			}
			var row = c.Master.Row("tm_town_sizeup_info", "size", world);
			if (row == null || p.town_level < Master.Field(row, "unlock_lv"))
			{
				return c.Fail(Results.BadParameter);
			}
			if (!Rules.Pay(p, row, withTickets))
			{
				return c.Fail(Results.TooFew(withTickets));
			}
			p.now_sizeup_pos = (short)world;
			p.sizeup_start_time = c.Time;
			p.sizeup_end_time = p.sizeup_start_time + (int)Master.Field(row, "set_time");
			return c.Ok(Blocks.TownInfo(p, c.Master), Blocks.PlayerInfo(p));
		}

		private static Reply EndSizeup(Call c, bool withTickets)
		{
			var p = c.Player;
			int world = c.Int("size_flag");
			if (world < 1 || world > 31 || p.now_sizeup_pos != world || (!withTickets && c.Time < p.sizeup_end_time))
			{
				return c.Fail(Results.BadParameter);
			}
			if (withTickets)
			{
				var row = c.Master.Row("tm_town_sizeup_info", "size", world);
				if (!Rules.Spend(p, 0, Master.Field(row, "end_payment")))
				{
					return c.Fail(Results.NotEnoughTickets);
				}
			}
			p.sizeup_flag |= 1u << (world - 1);
			p.now_sizeup_pos = 0;
			p.sizeup_start_time = 0;
			p.sizeup_end_time = 0;
			return c.Ok(Blocks.TownInfo(p, c.Master), Blocks.PlayerInfo(p));
		}
	}
}
