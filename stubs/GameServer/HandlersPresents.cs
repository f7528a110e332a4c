// The game server's stand-in: the present box (receive, receive as object or decoration), present codes and the start-up present.
using System;
using System.Collections.Generic;
using System.Linq;
using Talrora.Net;

namespace GameServer
{
	/// <summary>present_info.comment_id of the presents the stand-in gives: a friend's has none and is a PV_PRESENT; the others are
	/// no player's, of type 0, which the client titles PRESENTTITLE_ + this id in 3 hex digits.</summary>
	public static class PresentKind
	{
		public const int Friend = 0;
		public const int Invite = 1;
		public const int LoginBonus = 2;
		public const int PresentCode = 3;
		public const int Operator = 4;
	}

	/// <summary>Puts presents into a player's box.</summary>
	public static class Gifts
	{
		public static Present Give(PlayerState to, PlayerState from, int kind, long money = 0, long tickets = 0, long ticketPieces = 0, long exp = 0, uint item = 0, int itemCount = 0)
		{
			var present = new Present
			{
				item_index = to.next_present_index++,
				type = kind == PresentKind.Friend ? (int)PresentType.PV_PRESENT : 0,
				target_player_id = from?.player_id ?? 0,
				target_name = from?.player_name ?? "",
				get_money = (int)money,
				get_ticket = (int)tickets,
				get_ticket_piece = (int)ticketPieces,
				get_exp = (int)exp,
				get_item_template_id = item,
				get_item_count = item != 0 ? Math.Max(1, itemCount) : 0,
				comment_id = kind,
				get_time = Call.Now,
			};
			to.presents.Add(present);
			return present;
		}
	}

	public static partial class Handlers
	{
		private static void Presents(Dictionary<string, Func<Call, Reply>> h)
		{
			h["get_present_list"] = c => c.Ok(Blocks.PresentList(c.Player));
			h["receive_present"] = c =>
			{
				var p = c.Player;
				var present = p.presents.FirstOrDefault(x => x.item_index == c.UInt("item_index"));
				if (present == null)
				{
					return c.Fail(Results.NoPresent);
				}
				p.presents.Remove(present);
				Rules.Gain(p, present.get_money, present.get_ticket, present.get_ticket_piece, present.get_exp);
				if (present.get_item_template_id != 0)
				{
					p.Count(p.back_objects, present.get_item_template_id, true).count += Math.Max(1, present.get_item_count);
				}
				return c.Ok(Blocks.PresentList(p), Blocks.PlayerInfo(p), Blocks.BackObjectList(p));
			};
			h["receive_present_object"] = c =>
			{
				var p = c.Player;
				var present = p.presents.FirstOrDefault(x => x.item_index == c.UInt("item_index"));
				uint id = c.UInt("item_template_id");
				if (present == null || present.get_item_template_id != id)
				{
					return c.Fail(Results.NoPresent);
				}
				if (Place(c, id, c.Int("item_index_x_y"), (short)c.Int("way"), false) == null)
				{
					return c.Fail(Results.Occupied);
				}
				p.presents.Remove(present);
				Rules.Gain(p, present.get_money, present.get_ticket, present.get_ticket_piece, present.get_exp);
				if (present.get_item_count > 1)
				{
					p.Count(p.back_objects, id, true).count += present.get_item_count - 1;
				}
				return c.Ok(Blocks.PresentList(p), ListOf(p, id), Blocks.PlayerInfo(p), Blocks.BackObjectList(p));
			};
			h["receive_present_decoration"] = c =>
			{
				var p = c.Player;
				var present = p.presents.FirstOrDefault(x => x.item_index == c.UInt("item_index"));
				uint deco = c.UInt("decoration_id");
				if (present == null || present.get_item_template_id != deco)
				{
					return c.Fail(Results.NoPresent);
				}
				p.presents.Remove(present);
				if (!p.decorations.Contains(deco))
				{
					p.decorations.Add(deco);
				}
				uint house = c.UInt("item_template_id"), old = c.UInt("old_decoration_id");
				var target = p.objects.FirstOrDefault(o => o.item_template_id == house && o.decoration_id == old);
				if (target != null)
				{
					target.decoration_id = deco;
				}
				return c.Ok(Blocks.PresentList(p), Blocks.HouseList(p), Blocks.DecorationList(p));
			};
			h["check_present_code"] = c => PresentCode(c, c.Str("present_code"));
			h["start_up_present"] = c => PresentCode(c, c.Str("present_code"));
		}

		/// <summary>A present code of seed.json's present_codes: once per player, within its time, else the client's error codes.</summary>
		private static Reply PresentCode(Call c, string code)
		{
			var p = c.Player;
			var entry = c.State.PresentCodes.FirstOrDefault(x => x.code.Equals(code.Trim(), StringComparison.OrdinalIgnoreCase));
			if (entry == null)
			{
				return c.Fail(ServerResultCode.E_UNUSABLE_PRESENT);
			}
			if (entry.used_by.Contains(p.player_id))
			{
				return c.Fail(ServerResultCode.E_USE_PRESENT);
			}
			if (entry.end_time != 0 && entry.end_time < Call.Now)
			{
				return c.Fail(ServerResultCode.E_PRESENT_TIMEOVER);
			}
			entry.used_by.Add(p.player_id);
			Gifts.Give(p, null, PresentKind.PresentCode, entry.get_money, entry.get_ticket, entry.get_ticket_piece, entry.get_exp, entry.get_item_template_id, entry.get_item_count);
			return c.Ok(Blocks.PlayerInfo(p), Blocks.PresentList(p));
		}
	}
}
