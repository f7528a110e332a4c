// The game server's stand-in: the answer blocks, each in the order its roc_* class's Parse reads (after the class code).
using System.Collections.Generic;
using System.Linq;
using Talrora.Net;
using static GameServer.WireFormat;

namespace GameServer
{
	public static class Blocks
	{
		public static object[] ServerTime()
		{
			return Block(ServerClassCode.roc_server_time, Call.Now);
		}

		public static object[] LoginPlayer(PlayerState p)
		{
			return Block(ServerClassCode.roc_login_player, p.player_id, (byte)p.is_create_player, p.tutorial_count, p.invite_flag, Call.Now);
		}

		public static object[] PlayerInfo(PlayerState p)
		{
			return Block(ServerClassCode.roc_player_info, p.player_id, p.player_name, p.town_level, p.money, p.ticket, p.ticket_piece,
				Today(p.tweet_time), Today(p.feed_time), Today(p.line_time), p.last_friend_tap_time, p.reward_flag, p.is_review_ios, p.is_review_android);
		}

		public static object[] TownInfo(PlayerState p, Master m)
		{
			return Block(ServerClassCode.roc_town_info, CanSizeup(p, m), p.town_level, p.sizeup_flag, p.experience,
				Levels.Exp(m, p.town_level), Levels.Exp(m, (short)(p.town_level + 1)), (short)0, 0, p.now_sizeup_pos, p.sizeup_start_time, p.sizeup_end_time);
		}

		public static object[] TicketInfo(PlayerState p, int added)
		{
			return Block(ServerClassCode.roc_ticket_info, p.ticket, added);
		}

		private static IEnumerable<PlacedObject> OfKind(PlayerState p, params int[] kinds)
		{
			return p.objects.Where(o => kinds.Contains(PlacedObject.KindOf(o.item_template_id)));
		}

		/// <summary>Decorations (the airship among them) and carpets: object_info rows.</summary>
		public static object[] ObjectList(PlayerState p)
		{
			return Block(ServerClassCode.roc_object_list, List(OfKind(p, PlacedObject.Decoration, PlacedObject.Carpet),
				o => new object[] { o.item_template_id, o.item_index_x_y, o.status, o.way_type, o.start_time, o.end_time }));
		}

		public static object[] ShopList(PlayerState p)
		{
			return Block(ServerClassCode.roc_shop_list, List(OfKind(p, PlacedObject.Shop),
				o => new object[] { o.item_template_id, o.item_index_x_y, o.status, o.way_type, o.start_time, o.end_time }));
		}

		public static object[] PlanterList(PlayerState p)
		{
			return Block(ServerClassCode.roc_planter_list, List(OfKind(p, PlacedObject.Planter),
				o => new object[] { o.item_template_id, o.item_index_x_y, o.status, o.way_type, o.seed_id, o.start_time, o.end_time, o.dead_time }));
		}

		public static object[] HouseList(PlayerState p)
		{
			return Block(ServerClassCode.roc_house_list, List(OfKind(p, PlacedObject.House),
				o => new object[] { o.item_template_id, o.item_index_x_y, o.status, o.way_type, o.decoration_id }));
		}

		public static object[] PuzzleList(PlayerState p)
		{
			return Block(ServerClassCode.roc_puzzle_list, List(OfKind(p, PlacedObject.Minigame),
				o => new object[] { o.item_template_id, o.item_index_x_y, o.way_type }));
		}

		public static object[] DecorationList(PlayerState p)
		{
			return Block(ServerClassCode.roc_decoration_list, List(p.decorations, d => new object[] { d }));
		}

		public static object[] BackObjectList(PlayerState p)
		{
			return Block(ServerClassCode.roc_back_object_list, List(p.back_objects.Where(b => b.count > 0),
				b => new object[] { b.item_template_id, b.count }));
		}

		public static object[] PresentList(PlayerState p)
		{
			return Block(ServerClassCode.roc_present_list, List(p.presents, x => new object[] {
				x.item_index, x.type, x.target_player_id, x.target_name, x.get_money, x.get_ticket, x.get_exp, x.get_ticket_piece,
				x.get_item_template_id, x.get_item_count, x.comment_id, x.get_time }));
		}

		public static object[] QuestList(PlayerState p)
		{
			return Block(ServerClassCode.roc_quest_list, List(p.quests,
				q => new object[] { q.quest_id, q.status, q.clear_count, q.first_clear_time, q.new_clear_time }));
		}

		public static object[] PictureBookList(PlayerState p)
		{
			return Block(ServerClassCode.roc_picture_book_list, List(p.picture_book, b => new object[] { b.item_template_id, b.count }));
		}

		public static object[] TotalInfo(PlayerState p)
		{
			return Block(ServerClassCode.roc_total_info, TotalFields(p));
		}

		/// <summary>roc_total_info's counters in Parse order; each is a (total, since last reset) pair.</summary>
		public static readonly string[] TotalNames =
		{
			"login_count", "harvest_count", "harvest_money", "dump_dead_count", "buy_object_count", "move_object_count",
			"receive_proceeds_count", "receive_proceeds_money", "send_present_count", "character_tap_count", "character_tap_money",
			"friend_tap_count", "friend_tap_money", "invite_player_count", "tweet_time_count", "feed_time_count", "line_time_count",
			"reward_count", "reward_ticket_count",
		};

		private static object[] TotalFields(PlayerState p)
		{
			var fields = new List<object>();
			foreach (var name in TotalNames)
			{
				fields.Add(p.Total("total:" + name));
				fields.Add(p.Total(name));
			}
			return fields.ToArray();
		}

		public static object[] FriendList(PlayerState p, GameState s)
		{
			// The list holds Handlers.MaxFriends rows: the links, then free slots (status 0); the client counts its cap from them.
			var rows = p.friends.Select(f =>
			{
				var other = s.Find(f.player_id);
				return new object[] { f.player_id, other?.player_name ?? "", f.status, f.application_time, f.send_present_count,
					f.get_present_count, f.send_tap_count, f.get_tap_count, (int)(other?.town_level ?? 1) };
			}).Concat(Enumerable.Range(0, System.Math.Max(0, Handlers.MaxFriends - p.friends.Count))
				.Select(i => new object[] { 0u, "", (byte)0, 0, 0, 0, 0, 0, 0 }));
			return Block(ServerClassCode.roc_friend_list, List(rows, r => r));
		}

		public static object[] FriendPlayerInfo(PlayerState me, PlayerState other)
		{
			var link = me.Friend(other.player_id);
			int today = Call.Now - 86400;
			byte tapped = (byte)(link != null && link.last_tap_time > today ? 1 : 0);
			byte sent = (byte)(link != null && link.last_present_time > today ? 1 : 0);
			return Block(ServerClassCode.roc_friend_player_info, other.player_id, other.player_name, other.town_level, other.icon_id,
				tapped, sent, (byte)(link?.status ?? 0));
		}

		/// <summary>Who tapped this player's town, and the ticket pieces it got.</summary>
		public static object[] FriendTapPlayerList(PlayerState p, GameState s)
		{
			var taps = p.play_logs.Where(l => l.type == PlayLogType.FriendTap && l.target_player_id == p.player_id);
			return Block(ServerClassCode.roc_friend_tap_player_list, List(taps,
				l => new object[] { l.player_id, s.Find(l.player_id)?.player_name ?? "", (uint)l.value, l.time }));
		}

		public static object[] FriendActionList(PlayerState p, GameState s)
		{
			var actions = p.play_logs.Where(l => l.target_player_id == p.player_id).OrderByDescending(l => l.time);
			return Block(ServerClassCode.roc_friend_action_list, List(actions, l => PlayLogRow(l, s)));
		}

		public static object[] PlayLogList(IEnumerable<PlayLog> logs, GameState s)
		{
			return Block(ServerClassCode.roc_play_log_list, List(logs.OrderByDescending(l => l.time), l => PlayLogRow(l, s)));
		}

		private static object[] PlayLogRow(PlayLog l, GameState s)
		{
			return new object[] { l.player_id, s.Find(l.player_id)?.player_name ?? "", l.target_player_id, l.type, l.item_template_id, l.value, l.time };
		}

		public static object[] PlayerList(IEnumerable<PlayerState> players)
		{
			return Block(ServerClassCode.roc_player_list, List(players, o => new object[] { o.player_id, o.player_name, o.town_level }));
		}

		public static object[] PresentPlayerList(PlayerState p, GameState s)
		{
			var friends = p.friends.Where(f => f.status == FriendStatus.Friend).Select(f => s.Find(f.player_id)).Where(o => o != null);
			return Block(ServerClassCode.roc_present_player_list, List(friends, o => new object[] { o.player_id, o.player_name, o.town_level,
				(byte)(p.Friend(o.player_id).last_present_time > Call.Now - 86400 ? 1 : 0) }));
		}

		public static object[] InviteInfo(PlayerState p)
		{
			return Block(ServerClassCode.roc_invite_info, (uint)p.invite_flag, p.invite_code);
		}

		public static object[] LoginBonusInfo(PlayerState p, int flag)
		{
			return Block(ServerClassCode.roc_login_bonus_info, p.login_bonus_id, p.login_bonus_count, p.login_bonus_get_time,
				p.last_tweet_count, p.last_feed_count, p.last_line_count, flag);
		}

		public static object[] UpdateFlagInfo(PlayerState p)
		{
			return Block(ServerClassCode.roc_update_flag_info, (uint)(p.presents.Count > 0 ? 1 : 0),
				(uint)(p.friends.Any(f => f.status == FriendStatus.AppliedToMe) ? 1 : 0));
		}

		/// <summary>Only the gachas the player has drawn: the client reads a missing row as "first payment still due" (roc_gacha_list.Play adds it).</summary>
		public static object[] GachaList(PlayerState p, Master m)
		{
			return Block(ServerClassCode.roc_gacha_list, List(p.gacha_plays.Where(g => g.count > 0),
				g => new object[] { g.item_template_id, (uint)g.count, (short)1 }));
		}

		public static object[] GachaPlayList(PlayerState p)
		{
			return Block(ServerClassCode.roc_gacha_play_list, List(p.gacha_draws, d => new object[] { d.gacha_id, d.get_index, d.get_count }));
		}

		public static object[] MaintenanceFlag(bool on)
		{
			return Block(ServerClassCode.roc_maintenance_flag, (uint)(on ? 1 : 0));
		}

		public static object[] MaintenanceInfo(bool on)
		{
			int now = Call.Now;
			return Block(ServerClassCode.roc_maintenance_info, on ? now - 600 : 0, on ? now + 3600 : 0);
		}

		public static object[] TweetInfo(int languageId, string text)
		{
			return Block(ServerClassCode.roc_tweet_info, languageId, text);
		}

		public static object[] TwFbPlayerList(IEnumerable<(uint id, string account)> players)
		{
			return Block(ServerClassCode.roc_tw_fb_player_list, List(players, x => new object[] { x.id, x.account }));
		}

		public static object[] MinigameList(PlayerState p, Master m)
		{
			var ids = m.Table("tm_minigame_info").Select(r => (uint)Master.Field(r, "minigame_id")).Where(id => id != 0)
				.Union(p.minigames.Select(g => g.minigame_id)).DefaultIfEmpty(1u).Distinct();
			return Block(ServerClassCode.roc_minigame_list, List(ids, id =>
			{
				var g = p.Minigame(id);
				return new object[] { g.minigame_id, g.high_score, g.rank, g.play_count, g.last_play_time };
			}));
		}

		public static object[] MinigameItemList(PlayerState p, uint minigameId)
		{
			return Block(ServerClassCode.roc_minigame_item_list, List(p.minigame_items,
				i => new object[] { minigameId, i.item_template_id, i.count }));
		}

		public static object[] GetGachaInfo(uint gachaId, short index, int ticket, int money, int exp, int pieces, int item, int itemCount)
		{
			return Block(ServerClassCode.roc_get_gacha_info, gachaId, index, ticket, money, exp, pieces, item, itemCount);
		}

		public static object[] AppleShopList(GameState s)
		{
			return Block(ServerClassCode.roc_apple_shop_list, TicketShopRows(s));
		}

		public static object[] AndroidShopList(GameState s)
		{
			return Block(ServerClassCode.roc_android_shop_list, TicketShopRows(s));
		}

		private static List<object> TicketShopRows(GameState s)
		{
			return List(s.TicketShop, x => new object[] { x.item_template_id, x.apple_id, (uint)x.ticket, (byte)x.sale_flag, (byte)x.new_arrived,
				x.draw_flag, x.start_time, x.end_time });
		}

		public static object[] PaymentIosStart(string receiptId)
		{
			return Block(ServerClassCode.roc_payment_ios_start, receiptId);
		}

		public static object[] PaymentAndroidStart(string receiptId)
		{
			return Block(ServerClassCode.roc_payment_android_start, receiptId);
		}

		public static object[] IosReceiptInfo(PlayerState p)
		{
			return Block(ServerClassCode.roc_ios_receipt_info, p.last_receipt_id, p.last_receipt_template, (long)p.last_receipt_time, p.last_receipt_state);
		}

		public static object[] MinigameStart(MinigameState g, bool first)
		{
			return Block(ServerClassCode.roc_minigame_start, g.minigame_id, (byte)(first ? 1 : 0));
		}

		public static object[] MinigameEnd(MinigameState g, MinigameReward r)
		{
			return Block(ServerClassCode.roc_minigame_end, g.minigame_id, (uint)r.grow_count, (uint)r.get_exp, (uint)r.get_money, (uint)r.get_ticket,
				(uint)r.get_ticket_piece, r.get_item, r.get_item_count, r.rest_count);
		}

		private static uint CanSizeup(PlayerState p, Master m)
		{
			return (uint)(p.sizeup_end_time == 0 ? 1 : 0);
		}

		private static byte Today(int time)
		{
			return (byte)(time > Call.Now - 86400 ? 1 : 0);
		}
	}

	/// <summary>A friend row's status as friend_info reads it (0 is a free slot of the list).</summary>
	public static class FriendStatus
	{
		public const byte Applied = 1;
		public const byte AppliedToMe = 2;
		public const byte Friend = 3;
	}

	public static class PlayLogType
	{
		public const int FriendTap = 1;
		public const int Present = 2;
		public const int FriendOk = 3;
		public const int Visit = 4;
	}
}
