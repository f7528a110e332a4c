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
				var info = c.Master.Row("tm_minigame_info", "minigame_id", game.minigame_id);
				if (info == null && c.Master.Table("tm_minigame_info").Count > 0)
				{
					return c.Fail(ServerResultCode.NoDataInTable);
				}
				if (!game.playing)
				{
					return c.Fail(Results.BadParameter);
				}
				game.playing = false;
				int rank = c.Int("rank"), score = c.Int("score");
				game.high_score = Math.Max(game.high_score, score);
				game.rank = rank;
				var rankRow = c.Master.Table("tm_minigame_rank_info")
					.FirstOrDefault(r => Master.Field(r, "minigame_id") == game.minigame_id && Master.Field(r, "rank") == rank);
				var reward = new MinigameReward { grow_count = Math.Max(0, c.Int("add_grow_count")) + (int)Master.Field(rankRow, "grow_count") };
				game.grow_count += reward.grow_count;
				// A best-rank play counts toward good_play_count; reaching it gives the current event item.
				int goodPlays = (int)Math.Max(1, Master.Field(info, "good_play_count"));
				if (info != null && rank == Master.Field(info, "rank_max"))
				{
					game.good_plays++;
				}
				if (game.good_plays >= goodPlays)
				{
					game.good_plays = 0;
					var ev = CurrentEvent(c, game.minigame_id);
					reward.get_money = (int)Master.Field(ev, "get_money");
					reward.get_exp = (int)Master.Field(ev, "get_exp");
					reward.get_ticket = (int)Master.Field(ev, "get_ticket");
					reward.get_ticket_piece = (int)Master.Field(ev, "get_ticket_piece");
					reward.get_item = (uint)Master.Field(ev, "get_item");
				}
				reward.rest_count = goodPlays - game.good_plays;
				Rules.Gain(p, reward.get_money, reward.get_ticket, reward.get_ticket_piece, reward.get_exp);
				if (reward.get_item != 0)
				{
					reward.get_item_count = 1;
					p.Count(p.back_objects, reward.get_item, true).count++;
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

		/// <summary>The tm_minigame_event_item row of this minigame whose time window holds now (null: none).</summary>
		private static System.Text.Json.JsonElement? CurrentEvent(Call c, uint minigameId)
		{
			int now = Call.Now;
			foreach (var row in c.Master.Table("tm_minigame_event_item"))
			{
				long start = Master.Field(row, "start_time"), end = Master.Field(row, "end_time");
				if (Master.Field(row, "minigame_id") == minigameId && start <= now && (end == 0 || now < end))
				{
					return row;
				}
			}
			return null;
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
		public int grow_count;
		public int rest_count;
	}
}
