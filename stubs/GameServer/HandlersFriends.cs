// The game server's stand-in: friends (application, ok/ng, cancel, kill), player searches, friends' towns, taps and presents to friends.
using System;
using System.Collections.Generic;
using System.Linq;
using Talrora.Net;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>The most friends (and applications) one player may hold.</summary>
		public const int MaxFriends = 50;

		private static void Friends(Dictionary<string, Func<Call, Reply>> h)
		{
			h["get_friend_list"] = c => c.Ok(Blocks.FriendList(c.Player, c.State));
			h["get_friend_action_list"] = c => c.Ok(Blocks.FriendActionList(c.Player, c.State));
			h["get_friend_tap_player_list"] = c => c.Ok(Blocks.FriendTapPlayerList(c.Player, c.State));
			h["get_friend_present_player_list"] = c => c.Ok(Blocks.PresentPlayerList(c.Player, c.State));
			h["get_my_friend_play_log_list"] = c => c.Ok(Blocks.PlayLogList(FriendsLogs(c), c.State));
			h["get_friend_play_log_list"] = c => c.Ok(Blocks.PlayLogList(FriendsLogs(c), c.State));
			h["friend_application"] = c =>
			{
				var me = c.Player;
				var other = Target(c);
				if (other == null)
				{
					return c.Fail(ServerResultCode.UserNotFound);
				}
				if (me.Friend(other.player_id) != null)
				{
					return c.Fail(Results.FriendAlreadyApplied);
				}
				if (me.friends.Count >= MaxFriends || other.friends.Count >= MaxFriends)
				{
					return c.Fail(Results.FriendListFull);
				}
				int now = Call.Now;
				me.friends.Add(new FriendLink { player_id = other.player_id, status = FriendStatus.Applied, application_time = now });
				other.friends.Add(new FriendLink { player_id = me.player_id, status = FriendStatus.AppliedToMe, application_time = now });
				return c.Ok(Blocks.FriendList(me, c.State));
			};
			h["friend_cancel"] = c => Unlink(c, FriendStatus.Applied);
			h["friend_ng"] = c => Unlink(c, FriendStatus.AppliedToMe);
			h["friend_kill"] = c => Unlink(c, FriendStatus.Friend);
			h["friend_ok"] = c =>
			{
				var me = c.Player;
				var other = Target(c);
				var mine = other != null ? me.Friend(other.player_id) : null;
				var theirs = other?.Friend(me.player_id);
				if (mine == null || theirs == null)
				{
					return c.Fail(Results.FriendAlreadyCanceled);
				}
				if (mine.status != FriendStatus.AppliedToMe)
				{
					return c.Fail(Results.FriendAlreadyApplied);
				}
				if (Count(me) >= MaxFriends || Count(other) >= MaxFriends)
				{
					return c.Fail(Results.FriendListFull);
				}
				mine.status = theirs.status = FriendStatus.Friend;
				Log(other, me, PlayLogType.FriendOk, 0, 0);
				return c.Ok(Blocks.FriendList(me, c.State));
			};
			h["get_search_name_player_list"] = c =>
			{
				string name = c.Str("player_name");
				int offset = Math.Max(0, c.Int("offset")), count = c.Int("count") > 0 ? c.Int("count") : 20;
				var found = Others(c).Where(o => name.Length == 0 || o.player_name.Contains(name, StringComparison.OrdinalIgnoreCase))
					.OrderBy(o => o.player_id).Skip(offset).Take(count);
				return c.Ok(Blocks.PlayerList(found));
			};
			h["get_player_invite_code"] = c =>
			{
				string code = c.Str("invite_code").Trim();
				var found = Others(c).FirstOrDefault(o => code.Length > 0 && o.invite_code.Equals(code, StringComparison.OrdinalIgnoreCase));
				return found == null ? c.Fail(ServerResultCode.UserNotFound) : c.Ok(Blocks.PlayerList(new[] { found }));
			};
			h["get_random_player_list"] = c => c.Ok(Blocks.PlayerList(RandomOthers(c, 10)));
			h["get_random_player_id"] = c => c.Ok(Blocks.PlayerList(RandomOthers(c, c.Int("count") > 0 ? c.Int("count") : 1)));
			h["get_gid_player_list"] = c => c.Ok(Blocks.PlayerList(Others(c).Where(o => o.gid.Length > 0)));
			h["get_friend_player_info"] = c => Visit(c, o => Blocks.FriendPlayerInfo(c.Player, o));
			h["get_friend_town_info"] = c => Visit(c, o => Blocks.TownInfo(o, c.Master));
			h["get_friend_object_list"] = c => Visit(c, Blocks.ObjectList);
			h["get_friend_planter_list"] = c => Visit(c, Blocks.PlanterList);
			h["get_friend_shop_list"] = c => Visit(c, Blocks.ShopList);
			h["get_friend_puzzle_list"] = c => Visit(c, Blocks.PuzzleList);
			h["get_friend_house_list"] = c => Visit(c, Blocks.HouseList);
			h["friend_tap_bonus"] = c =>
			{
				var me = c.Player;
				var other = Target(c);
				var link = other != null ? me.Friend(other.player_id) : null;
				if (link == null || link.status != FriendStatus.Friend)
				{
					return c.Fail(ServerResultCode.UserNotFound);
				}
				if (link.last_tap_time > Call.Now - 86400)
				{
					return c.Fail(Results.AlreadyDone);
				}
				// The tapper gets the bonus row's coins, tickets and experience; the tapped friend its ticket pieces (at least one).
				var row = c.Master.Row("tm_friend_tap_bonus_info", "bonus_id", c.UInt("item_template_id"));
				long money = Master.Field(row, "get_money");
				int pieces = (int)Math.Max(1, Master.Field(row, "get_ticket_piece"));
				Rules.Gain(me, money, Master.Field(row, "get_ticket"), 0, Master.Field(row, "get_exp"));
				Rules.Gain(other, 0, 0, pieces, 0);
				link.last_tap_time = me.last_friend_tap_time = Call.Now;
				link.send_tap_count++;
				other.Friend(me.player_id).get_tap_count++;
				me.AddTotal("friend_tap_count", 1);
				me.AddTotal("friend_tap_money", (uint)money);
				Log(other, me, PlayLogType.FriendTap, c.UInt("item_template_id"), pieces);
				return c.Ok(Blocks.PlayerInfo(me), Blocks.FriendPlayerInfo(me, other));
			};
			h["buy_friend_present"] = c => SendPresent(c, false);
			h["payment_friend_present"] = c => SendPresent(c, true);
		}

		private static PlayerState Target(Call c)
		{
			var other = c.State.Find(c.UInt("target_player_id"));
			return other != null && other != c.Player && other.is_create_player != 0 ? other : null;
		}

		private static IEnumerable<PlayerState> Others(Call c)
		{
			return c.State.Players.Values.Where(o => o != c.Player && o.is_create_player != 0);
		}

		private static IEnumerable<PlayerState> RandomOthers(Call c, int count)
		{
			var rng = new Random();
			return Others(c).Where(o => c.Player.Friend(o.player_id) == null).OrderBy(o => rng.Next()).Take(count).ToList();
		}

		private static int Count(PlayerState p)
		{
			return p.friends.Count(f => f.status == FriendStatus.Friend);
		}

		private static IEnumerable<PlayLog> FriendsLogs(Call c)
		{
			var ids = new HashSet<uint>(c.Player.friends.Where(f => f.status == FriendStatus.Friend).Select(f => f.player_id));
			return c.State.Players.Values.Where(o => ids.Contains(o.player_id))
				.SelectMany(o => o.play_logs.Where(l => l.player_id == o.player_id)).Distinct();
		}

		/// <summary>A log line kept by both players: <paramref name="by"/> did something to <paramref name="to"/>.</summary>
		private static void Log(PlayerState to, PlayerState by, int type, uint itemTemplateId, int value)
		{
			var log = new PlayLog { player_id = by.player_id, target_player_id = to.player_id, type = type, item_template_id = itemTemplateId, value = value, time = Call.Now };
			to.play_logs.Add(log);
			if (by != to)
			{
				by.play_logs.Add(log);
			}
		}

		private static Reply Unlink(Call c, byte status)
		{
			var me = c.Player;
			var other = c.State.Find(c.UInt("target_player_id"));
			var mine = other != null ? me.Friend(other.player_id) : null;
			if (mine == null || mine.status != status)
			{
				return c.Fail(Results.FriendAlreadyCanceled);
			}
			me.friends.Remove(mine);
			other.friends.RemoveAll(f => f.player_id == me.player_id);
			return c.Ok(Blocks.FriendList(me, c.State));
		}

		private static Reply Visit(Call c, Func<PlayerState, object[]> block)
		{
			var other = c.State.Find(c.UInt("target_player_id"));
			if (other == null || other.is_create_player == 0)
			{
				return c.Fail(ServerResultCode.UserNotFound);
			}
			return c.Ok(block(other));
		}

		private static Reply SendPresent(Call c, bool withTickets)
		{
			var me = c.Player;
			var other = Target(c);
			var link = other != null ? me.Friend(other.player_id) : null;
			if (link == null || link.status != FriendStatus.Friend)
			{
				return c.Fail(ServerResultCode.UserNotFound);
			}
			if (link.last_present_time > Call.Now - 86400)
			{
				return c.Fail(Results.AlreadyDone);
			}
			uint item = c.UInt("item_template_id");
			var row = c.Master.Row("tm_friend_shop_list", "item_template_id", item);
			if (!Rules.Pay(me, row, withTickets))
			{
				return c.Fail(Results.TooFew(withTickets));
			}
			Gifts.Give(other, me, PresentKind.Friend, Master.Field(row, "send_money"), Master.Field(row, "send_ticket"), 0,
				Master.Field(row, "send_exp"), row == null || Master.Field(row, "send_money") + Master.Field(row, "send_ticket") + Master.Field(row, "send_exp") == 0 ? item : 0, 1);
			link.last_present_time = Call.Now;
			link.send_present_count++;
			other.Friend(me.player_id).get_present_count++;
			me.AddTotal("send_present_count", 1);
			Log(other, me, PlayLogType.Present, item, 1);
			return c.Ok(Blocks.PlayerInfo(me), Blocks.PresentPlayerList(me, c.State));
		}
	}
}
