// The game server's stand-in: the match-3 minigame (start, end with score and rank, its items).
using System;
using System.Collections.Generic;
using System.Linq;
using Talrora.Net;

namespace GameServer
{
	public static partial class Handlers
	{
		private static void Minigame(Dictionary<string, Func<Call, Reply>> h)
		{
			h["get_minigame_info"] = c => c.Ok(Blocks.MinigameList(c.Player, c.Master));
			h["get_minigame_item_list"] = c => c.Ok(Blocks.MinigameItemList(c.Player, c.UInt("minigame_id")));
			h["minigame_start"] = c =>
			{
				var game = c.Player.Minigame(c.UInt("minigame_id"));
				bool first = Day(game.last_play_time) < Day(Call.Now);
				game.playing = true;
				game.play_count++;
				game.last_play_time = Call.Now;
				return c.Ok(Blocks.MinigameStart(game, first), Blocks.MinigameList(c.Player, c.Master));
			};
			h["minigame_end"] = c =>
			{
				var p = c.Player;
				var game = p.Minigame(c.UInt("minigame_id"));
				if (!game.playing)
				{
					return c.Fail(Results.BadParameter);
				}
				game.playing = false;
				int rank = c.Int("rank"), score = c.Int("score");
				game.high_score = Math.Max(game.high_score, score);
				game.rank = rank;
				game.grow_count += Math.Max(0, c.Int("add_grow_count"));
				var row = c.Master.Table("tm_minigame_rank_info")
					.Where(r => Master.Field(r, "minigame_id") == game.minigame_id || Master.Field(r, "minigame_id") == 0)
					.FirstOrDefault(r => Master.Field(r, "rank") == rank);
				var reward = new MinigameReward
				{
					get_money = (int)Master.Field(row, "get_money"),
					get_exp = (int)Master.Field(row, "get_exp"),
					get_ticket = (int)Master.Field(row, "get_ticket"),
					get_ticket_piece = (int)Master.Field(row, "get_ticket_piece"),
					get_item = (uint)Master.Field(row, "get_item"),
					get_item_count = (int)Master.Field(row, "get_item_count"),
				};
				Rules.Gain(p, reward.get_money, reward.get_ticket, reward.get_ticket_piece, reward.get_exp);
				if (reward.get_item != 0)
				{
					reward.get_item_count = Math.Max(1, reward.get_item_count);
					p.Count(p.back_objects, reward.get_item, true).count += reward.get_item_count;
				}
				return c.Ok(Blocks.MinigameEnd(game, reward), Blocks.PlayerInfo(p), Blocks.MinigameList(p, c.Master));
			};
			h["buy_minigame_item"] = c => BuyMinigameItem(c, false);
			h["payment_minigame_item"] = c => BuyMinigameItem(c, true);
			h["use_minigame_item"] = c =>
			{
				var p = c.Player;
				var item = p.Count(p.minigame_items, c.UInt("item_template_id"), false);
				int use = Math.Max(0, c.Int("use_count"));
				if (item == null || item.count < use)
				{
					return c.Fail(ServerResultCode.UnOwn);
				}
				item.count -= use;
				return c.Ok(Blocks.MinigameItemList(p, LastMinigame(p)));
			};
		}

		/// <summary>The minigame last started (the item calls do not name it).</summary>
		private static uint LastMinigame(PlayerState p)
		{
			return p.minigames.OrderByDescending(g => g.last_play_time).FirstOrDefault()?.minigame_id ?? 1;
		}

		/// <summary>Buys add_count items of tm_minigame_shop_list (price or payment per item) and uses use_count of them at once.</summary>
		private static Reply BuyMinigameItem(Call c, bool withTickets)
		{
			var p = c.Player;
			uint id = c.UInt("item_template_id");
			var row = c.Master.Row("tm_minigame_shop_list", "item_template_id", id);
			if (row == null)
			{
				return c.Fail(ServerResultCode.NoDataInTable);
			}
			int add = Math.Max(0, c.Int("add_count")), use = Math.Max(0, c.Int("use_count"));
			long packs = Math.Max(1, Master.Field(row, "count"));
			long times = (add + packs - 1) / packs;
			long cost = times * Master.Field(row, withTickets ? "payment" : "price");
			var item = p.Count(p.minigame_items, id, true);
			if (item.count + add < use)
			{
				return c.Fail(ServerResultCode.UnOwn);
			}
			if (!Rules.Charge(p, cost, withTickets))
			{
				return c.Fail(Results.TooFew(withTickets));
			}
			item.count += add - use;
			return c.Ok(Blocks.MinigameItemList(p, LastMinigame(p)), Blocks.PlayerInfo(p));
		}
	}

	public class MinigameReward
	{
		public int get_money;
		public int get_exp;
		public int get_ticket;
		public int get_ticket_piece;
		public uint get_item;
		public int get_item_count;
	}
}
