// The game server's stand-in: coin exchange, gacha, the ticket shops and their payments (every receipt refused).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Talrora.Net;

namespace GameServer
{
	public static partial class Handlers
	{
		private static void Shop(Dictionary<string, Func<Call, Reply>> h)
		{
			h["payment_change"] = c => Exchange(c, 0, "payment", 0);
			h["barter_change"] = c => Exchange(c, 0, 0, "payment");
			h["buy_change"] = c => Exchange(c, "price", 0, 0);
			h["get_gacha_list"] = c => c.Ok(Blocks.GachaList(c.Player, c.Master));
			h["get_gacha_play_list"] = c => c.Ok(Blocks.GachaPlayList(c.Player));
			h["buy_gacha"] = c => Gacha(c, false);
			h["payment_gacha"] = c => Gacha(c, true);
			h["get_apple_shop_list"] = c => c.Ok(Blocks.AppleShopList(c.State));
			h["get_android_shop_list"] = c => c.Ok(Blocks.AndroidShopList(c.State));
			h["ios_payment_start"] = c => c.Ok(Blocks.PaymentIosStart(StartReceipt(c)));
			h["android_payment_start"] = c => c.Ok(Blocks.PaymentAndroidStart(StartReceipt(c)));
			h["ios_payment_end"] = c => RefuseReceipt(c);
			h["android_payment_end"] = c => RefuseReceipt(c);
			h["android_payment_cancel"] = c =>
			{
				if (c.Str("talrora_receipt_id") == c.Player.last_receipt_id)
				{
					c.Player.last_receipt_state = ReceiptCancelled;
				}
				return c.Ok();
			};
			h["ios_get_last_receipt_id"] = c => c.Ok(Blocks.IosReceiptInfo(c.Player));
			h["ios_update_receipt"] = c =>
			{
				if (c.Str("talrora_receipt_id") != c.Player.last_receipt_id)
				{
					return c.Fail(Results.BadParameter);
				}
				c.Player.last_receipt_state = c.Int("state");
				return c.Ok(Blocks.IosReceiptInfo(c.Player));
			};
		}

		private const int ReceiptStarted = 0;
		private const int ReceiptRefused = 2;
		private const int ReceiptCancelled = 3;

		/// <summary>tm_change_money_list: pay the row's coins, tickets or ticket pieces (the named fields), get its money; a row without that cost is refused.</summary>
		private static Reply Exchange(Call c, object coinsField, object ticketsField, object piecesField)
		{
			var p = c.Player;
			var row = c.Master.Row("tm_change_money_list", "item_template_id", c.UInt("item_template_id"));
			if (row == null)
			{
				return c.Fail(ServerResultCode.NoDataInTable);
			}
			long coins = coinsField is string a ? Master.Field(row, a) : 0;
			long tickets = ticketsField is string b ? Master.Field(row, b) : 0;
			long pieces = piecesField is string d ? Master.Field(row, d) : 0;
			if (coins + tickets + pieces <= 0)
			{
				return c.Fail(ServerResultCode.NoDataInTable);
			}
			if (p.ticket_piece < pieces)
			{
				return c.Fail(Results.NotEnoughTickets);
			}
			if (!Rules.Spend(p, coins, tickets))
			{
				return c.Fail(coins > 0 ? Results.NotEnoughMoney : Results.NotEnoughTickets);
			}
			p.ticket_piece -= (uint)pieces;
			Rules.Gain(p, Master.Field(row, "money"), 0, 0, 0);
			return c.Ok(Blocks.PlayerInfo(p));
		}

		/// <summary>A gacha of tm_gacha_list: pays price (coins) or payment / first_payment (tickets); draws a tm_gacha_item_list row by its rate.</summary>
		private static Reply Gacha(Call c, bool withTickets)
		{
			var p = c.Player;
			uint id = c.UInt("gacha_id");
			var gacha = c.Master.Row("tm_gacha_list", "gacha_id", id);
			if (gacha == null)
			{
				return c.Fail(ServerResultCode.NoDataInTable);
			}
			var plays = p.Count(p.gacha_plays, id, true);
			bool first = withTickets && c.Int("first_payment_flag") != 0 && plays.count == 0 && Master.Field(gacha, "first_payment") > 0;
			long cost = withTickets ? Master.Field(gacha, first ? "first_payment" : "payment") : Master.Field(gacha, "price");
			if (!Rules.Charge(p, cost, withTickets))
			{
				return c.Fail(Results.TooFew(withTickets));
			}
			var items = c.Master.Table("tm_gacha_item_list").Where(r => Master.Field(r, "gacha_id") == id).ToList();
			JsonElement? won = null;
			short index = 0;
			if (items.Count > 0)
			{
				long total = items.Sum(r => Math.Max(1, Master.Field(r, "rate")));
				long roll = System.Random.Shared.NextInt64(total);
				for (int i = 0; i < items.Count; i++)
				{
					roll -= Math.Max(1, Master.Field(items[i], "rate"));
					if (roll < 0)
					{
						won = items[i];
						index = (short)Master.Field(won, "Index");
						break;
					}
				}
			}
			plays.count++;
			if (won != null)
			{
				var draw = p.gacha_draws.FirstOrDefault(d => d.gacha_id == id && d.get_index == index);
				if (draw == null)
				{
					draw = new GachaDraw { gacha_id = id, get_index = index };
					p.gacha_draws.Add(draw);
				}
				draw.get_count++;
			}
			int ticket = (int)Master.Field(won, "get_ticket"), money = (int)Master.Field(won, "get_money"), exp = (int)Master.Field(won, "get_exp");
			int pieces = (int)Master.Field(won, "get_ticket_piece"), item = (int)Master.Field(won, "get_item");
			int itemCount = item != 0 ? (int)Math.Max(1, Master.Field(won, "get_item_count")) : 0;
			Rules.Gain(p, money, ticket, pieces, exp);
			if (item != 0)
			{
				p.Count(p.back_objects, (uint)item, true).count += itemCount;
			}
			return c.Ok(Blocks.GetGachaInfo(id, index, ticket, money, exp, pieces, item, itemCount),
				Blocks.PlayerInfo(p), Blocks.GachaList(p, c.Master), Blocks.BackObjectList(p));
		}

		private static string StartReceipt(Call c)
		{
			var p = c.Player;
			p.last_receipt_id = "TR" + p.player_id + "-" + Call.Now + "-" + c.UInt("item_template_id");
			p.last_receipt_state = ReceiptStarted;
			p.last_receipt_template = c.Int("item_template_id");
			p.last_receipt_time = Call.Now;
			return p.last_receipt_id;
		}

		/// <summary>Payment end: the stand-in never accepts a receipt; no ticket is given.</summary>
		private static Reply RefuseReceipt(Call c)
		{
			if (c.Str("talrora_receipt_id") == c.Player.last_receipt_id)
			{
				c.Player.last_receipt_state = ReceiptRefused;
			}
			return c.Fail(Results.ReceiptRefused);
		}
	}
}
