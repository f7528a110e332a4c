// The game server's stand-in: Twitter/Facebook/LINE/Game Center accounts and bonuses, reviews, push tokens, debug data.
using System;
using System.Collections.Generic;
using System.Linq;
using Talrora.Net;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>Tickets given by a share (tweet, feed, LINE) or a review.</summary>
		public const int ShareBonusTickets = 1;

		private static void Social(Dictionary<string, Func<Call, Reply>> h)
		{
			h["register_twitter"] = c => Register(c, "twitter_id", p => p.twitter_id, (p, v) => p.twitter_id = v, false);
			h["register_facebook"] = c => Register(c, "facebook_id", p => p.facebook_id, (p, v) => p.facebook_id = v, false);
			h["update_twitter"] = c => Register(c, "twitter_id", p => p.twitter_id, (p, v) => p.twitter_id = v, true);
			h["update_facebook"] = c => Register(c, "facebook_id", p => p.facebook_id, (p, v) => p.facebook_id = v, true);
			h["select_twitter_player_list"] = c => SelectAccounts(c, "twitter_ids", p => p.twitter_id);
			h["select_facebook_player_list"] = c => SelectAccounts(c, "facebook_ids", p => p.facebook_id);
			h["select_game_center_player_list"] = c => SelectAccounts(c, "game_center_ids", p => p.gid);
			h["review_ios"] = c => Review(c, p => p.is_review_ios, p => p.is_review_ios = 1);
			h["review_android"] = c => Review(c, p => p.is_review_android, p => p.is_review_android = 1);
			h["get_tweet_time_text"] = c => c.Ok(Blocks.TweetInfo(c.Int("language_id"), TweetText(c)));
			h["tweet_time_bonus"] = c => ShareTime(c, "tweet_time_count", p => p.tweet_time, (p, t) => p.tweet_time = t);
			h["feed_time_bonus"] = c => ShareTime(c, "feed_time_count", p => p.feed_time, (p, t) => p.feed_time = t);
			h["line_time_bonus"] = c => ShareTime(c, "line_time_count", p => p.line_time, (p, t) => p.line_time = t);
			h["tweet_lv_bonus"] = c => ShareLevel(c, "tweet");
			h["feed_lv_bonus"] = c => ShareLevel(c, "feed");
			h["line_lv_bonus"] = c => ShareLevel(c, "line");
			h["tweet_login_bonus_bonus"] = c => ShareStamp(c, p => p.last_tweet_count, (p, n) => p.last_tweet_count = n);
			h["feed_login_bonus_bonus"] = c => ShareStamp(c, p => p.last_feed_count, (p, n) => p.last_feed_count = n);
			h["line_login_bonus_bonus"] = c => ShareStamp(c, p => p.last_line_count, (p, n) => p.last_line_count = n);
			h["update_device_token_ios"] = c => DeviceToken(c);
			h["update_device_token_android"] = c => DeviceToken(c);
			h["add_reward_check_count"] = c =>
			{
				c.Player.reward_check_count++;
				return c.Ok();
			};
			h["set_debug_data"] = c => c.Ok();
		}

		/// <summary>register_*: the id may not belong to another player; update_*: the player must have registered one.</summary>
		private static Reply Register(Call c, string field, Func<PlayerState, string> get, Action<PlayerState, string> set, bool update)
		{
			string id = c.Str(field);
			if (id.Length == 0)
			{
				return c.Fail(Results.BadParameter);
			}
			if (c.State.Find(o => o != c.Player && get(o) == id) != null)
			{
				return c.Fail(ServerResultCode.ERROR_TWFB_OTHER_REGISTER);
			}
			if (update && get(c.Player).Length == 0)
			{
				return c.Fail(ServerResultCode.ERROR_TWFB_NOT_REGISTER);
			}
			set(c.Player, id);
			return c.Ok();
		}

		/// <summary>The players registered under the posted (comma-separated) account ids.</summary>
		private static Reply SelectAccounts(Call c, string field, Func<PlayerState, string> get)
		{
			var ids = new HashSet<string>(c.Str(field).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
			var found = c.State.Players.Values.Where(o => o != c.Player && o.is_create_player != 0 && get(o).Length > 0 && ids.Contains(get(o)))
				.Select(o => (o.player_id, get(o))).ToList();
			return found.Count == 0 ? c.Fail(ServerResultCode.ERROR_TWFB_NOT_REGISTER) : c.Ok(Blocks.TwFbPlayerList(found));
		}

		private static Reply Review(Call c, Func<PlayerState, int> get, Action<PlayerState> set)
		{
			if (get(c.Player) != 0)
			{
				return c.Fail(Results.AlreadyDone);
			}
			set(c.Player);
			c.Player.ticket += ShareBonusTickets;
			return c.Ok(Blocks.PlayerInfo(c.Player), Blocks.TicketInfo(c.Player, ShareBonusTickets));
		}

		private static string TweetText(Call c)
		{
			var p = c.Player;
			return "Talrora: " + p.player_name + " / Lv." + p.town_level + " #Talrora";
		}

		/// <summary>One share a day gives tickets.</summary>
		private static Reply ShareTime(Call c, string total, Func<PlayerState, int> last, Action<PlayerState, int> set)
		{
			var p = c.Player;
			if (Day(last(p)) >= Day(Call.Now))
			{
				return c.Fail(Results.AlreadyDone);
			}
			set(p, Call.Now);
			p.ticket += ShareBonusTickets;
			p.AddTotal(total, 1);
			return c.Ok(Blocks.PlayerInfo(p), Blocks.TicketInfo(p, ShareBonusTickets));
		}

		/// <summary>One share per reached town level and service.</summary>
		private static Reply ShareLevel(Call c, string service)
		{
			var p = c.Player;
			int level = c.Int("town_lv");
			string key = service + "_lv:" + level;
			if (level > p.town_level || p.Total(key) != 0)
			{
				return c.Fail(Results.AlreadyDone);
			}
			p.totals[key] = 1;
			p.ticket += ShareBonusTickets;
			return c.Ok(Blocks.PlayerInfo(p), Blocks.TicketInfo(p, ShareBonusTickets));
		}

		/// <summary>One share per login stamp and service.</summary>
		private static Reply ShareStamp(Call c, Func<PlayerState, int> last, Action<PlayerState, int> set)
		{
			var p = c.Player;
			int count = c.Int("login_count");
			if (last(p) == count || count > p.login_bonus_count || c.Int("bonus_id") != p.login_bonus_id)
			{
				return c.Fail(Results.AlreadyDone);
			}
			set(p, count);
			p.ticket += ShareBonusTickets;
			return c.Ok(Blocks.LoginBonusInfo(p, 0), Blocks.PlayerInfo(p), Blocks.TicketInfo(p, ShareBonusTickets));
		}

		private static Reply DeviceToken(Call c)
		{
			c.Player.device_token = c.Str("device_token");
			c.Player.is_push_notification = c.Int("is_push_notification");
			return c.Ok();
		}
	}
}
