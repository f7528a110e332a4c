// The game server's stand-in: login, accounts, maintenance, player info, tutorial and login bonus.
using System;
using System.Collections.Generic;
using System.Linq;
using Talrora.Net;

namespace GameServer
{
	public static partial class Handlers
	{
		private static void Account(Dictionary<string, Func<Call, Reply>> h)
		{
			h["login_player_gid_uuid"] = c =>
			{
				string gid = c.Str("gid"), uuid = c.Str("uuid");
				var byGid = gid.Length > 0 ? c.State.Find(p => p.gid == gid) : null;
				var byUuid = uuid.Length > 0 ? c.State.Find(p => p.uuid == uuid) : null;
				if (byGid != null && byUuid != null && byGid != byUuid)
				{
					return c.Fail(ServerResultCode.E_ASSOCIATE_DATAMISMATCH);
				}
				var player = byGid ?? byUuid;
				if (player == null && uuid.Length == 0)
				{
					return c.Fail(Results.BadParameter);
				}
				player ??= c.State.Create();
				if (gid.Length > 0)
				{
					player.gid = gid;
				}
				if (uuid.Length > 0)
				{
					player.uuid = uuid;
				}
				return Login(c, player);
			};
			h["login_player_udid"] = c =>
			{
				string udid = c.Str("udid");
				if (udid.Length == 0)
				{
					return c.Fail(Results.BadParameter);
				}
				var player = c.State.Find(p => p.udid == udid) ?? c.State.Create();
				player.udid = udid;
				return Login(c, player);
			};
			h["login_player_email"] = c =>
			{
				string mail = c.Str("mail"), password = c.Str("password");
				var player = c.State.Find(p => p.mail.Length > 0 && p.mail == mail);
				if (player == null)
				{
					return c.Fail(ServerResultCode.E_NOT_PLAYER);
				}
				if (player.password != password)
				{
					return c.Fail(ServerResultCode.E_NOT_PLAYER);
				}
				return Login(c, player);
			};
			h["get_player_info_gid_uuid"] = c =>
			{
				string gid = c.Str("gid"), uuid = c.Str("uuid");
				var byGid = gid.Length > 0 ? c.State.Find(p => p.gid == gid) : null;
				var byUuid = uuid.Length > 0 ? c.State.Find(p => p.uuid == uuid) : null;
				return c.Ok(Blocks.PlayerInfo(byGid ?? new PlayerState { player_id = 0, town_level = 0 }),
					Blocks.PlayerInfo(byUuid ?? new PlayerState { player_id = 0, town_level = 0 }));
			};
			h["use_gid"] = c => UseAccount(c, keepGid: true);
			h["use_uuid"] = c => UseAccount(c, keepGid: false);
			h["check_player_gid_uuid"] = c =>
			{
				string gid = c.Str("gid"), uuid = c.Str("uuid");
				var player = (gid.Length > 0 ? c.State.Find(p => p.gid == gid) : null) ?? (uuid.Length > 0 ? c.State.Find(p => p.uuid == uuid) : null);
				return player == null || player.is_create_player == 0 ? c.Fail(ServerResultCode.E_NOT_PLAYER) : Own(c, player, Blocks.PlayerInfo(player));
			};
			h["check_player_udid"] = c =>
			{
				string udid = c.Str("udid");
				var player = udid.Length > 0 ? c.State.Find(p => p.udid == udid) : null;
				return player == null || player.is_create_player == 0 ? c.Fail(ServerResultCode.E_NOT_PLAYER) : Own(c, player, Blocks.PlayerInfo(player));
			};
			h["get_maintenance_gid_uuid"] = c => c.Ok(Blocks.MaintenanceFlag(c.Server.Maintenance));
			h["get_maintenance_udid"] = c => c.Ok(Blocks.MaintenanceFlag(c.Server.Maintenance));
			h["get_maintenance"] = c => c.Ok(Blocks.MaintenanceInfo(c.Server.Maintenance));
			h["get_server_time"] = c => c.Ok(Blocks.ServerTime());
			h["get_player_info"] = c => c.Ok(Blocks.PlayerInfo(c.Player));
			h["get_invite_info"] = c => c.Ok(Blocks.InviteInfo(c.Player));
			h["get_play_log_list"] = c => c.Ok(Blocks.PlayLogList(c.Player.play_logs.Where(l => l.player_id == c.Player.player_id), c.State));
			h["get_update_flag_info"] = c => c.Ok(Blocks.UpdateFlagInfo(c.Player));
			h["get_total_info"] = c => c.Ok(Blocks.TotalInfo(c.Player));
			h["create_player_info"] = c =>
			{
				var p = c.Player;
				string name = c.Str("player_name").Trim();
				if (name.Length == 0)
				{
					return c.Fail(Results.BadParameter);
				}
				if (p.is_create_player != 0)
				{
					return c.Fail(Results.AlreadyDone);
				}
				string code = c.Str("invite_code").Trim();
				if (code.Length > 0)
				{
					var inviter = c.State.Find(o => o.invite_code.Equals(code, StringComparison.OrdinalIgnoreCase) && o != p);
					if (inviter == null)
					{
						return c.Fail(ServerResultCode.UserNotFound);
					}
					p.invite_flag = 1;
					inviter.AddTotal("invite_player_count", 1);
					Gifts.Give(inviter, p, PresentKind.Invite, tickets: 1);
					Gifts.Give(p, inviter, PresentKind.Invite, tickets: 1);
				}
				p.player_name = name;
				p.is_create_player = 1;
				return c.Ok(Blocks.LoginPlayer(p), Blocks.PlayerInfo(p));
			};
			h["add_tutorial_count"] = c =>
			{
				c.Player.tutorial_count++;
				return c.Ok(Blocks.LoginPlayer(c.Player));
			};
			h["get_login_bonus_info"] = c => c.Ok(Blocks.LoginBonusInfo(c.Player, 0));
			h["check_login_bonus"] = c =>
			{
				var p = c.Player;
				int flag = 0;
				if (Day(p.login_bonus_get_time) < Day(Call.Now))
				{
					var bonus = c.Master.Row("tm_login_bonus_info", "bonus_id", p.login_bonus_id);
					long max = Master.Field(bonus, "max_count");
					if (max > 0 && p.login_bonus_count >= max)
					{
						p.login_bonus_id++;
						p.login_bonus_count = 0;
					}
					p.login_bonus_count++;
					p.login_bonus_get_time = Call.Now;
					flag = 1;
					StampReward(c, p);
				}
				return c.Ok(Blocks.LoginBonusInfo(p, flag), Blocks.PresentList(p));
			};
			h["payment_login_bonus"] = c =>
			{
				var p = c.Player;
				var bonus = c.Master.Row("tm_login_bonus_info", "bonus_id", p.login_bonus_id);
				long max = Master.Field(bonus, "max_count");
				if (max > 0 && p.login_bonus_count >= max)
				{
					return c.Fail(Results.AlreadyDone);
				}
				if (!Rules.Spend(p, 0, Master.Field(bonus, "payment")))
				{
					return c.Fail(Results.NotEnoughTickets);
				}
				p.login_bonus_count++;
				StampReward(c, p);
				return c.Ok(Blocks.LoginBonusInfo(p, 1), Blocks.PlayerInfo(p), Blocks.PresentList(p));
			};
		}

		private static Reply Login(Call c, PlayerState player)
		{
			if (c.Server.Maintenance)
			{
				return c.Fail(Results.Maintenance);
			}
			if (c.Str("language").Length > 0)
			{
				player.language = c.Str("language");
			}
			if (c.Str("device").Length > 0)
			{
				player.device = c.Str("device");
			}
			player.session_id = c.State.NewSessionId();
			player.AddTotal("login_count", 1);
			return Own(c, player, Blocks.LoginPlayer(player), Blocks.ServerTime());
		}

		/// <summary>An answer on behalf of <paramref name="player"/> (its id and session go into the answer's head).</summary>
		private static Reply Own(Call c, PlayerState player, params object[][] blocks)
		{
			var reply = c.Ok(blocks);
			reply.Player = player;
			return reply;
		}

		/// <summary>use_gid / use_uuid: after a mismatch, one of the two players keeps both ids; the other loses its id.</summary>
		private static Reply UseAccount(Call c, bool keepGid)
		{
			string gid = c.Str("gid"), uuid = c.Str("uuid");
			var byGid = gid.Length > 0 ? c.State.Find(p => p.gid == gid) : null;
			var byUuid = uuid.Length > 0 ? c.State.Find(p => p.uuid == uuid) : null;
			var keep = keepGid ? byGid : byUuid;
			var drop = keepGid ? byUuid : byGid;
			if (keep == null)
			{
				return c.Fail(ServerResultCode.E_NOT_PLAYER);
			}
			if (drop != null && drop != keep)
			{
				if (keepGid)
				{
					drop.uuid = "";
				}
				else
				{
					drop.gid = "";
				}
			}
			keep.gid = gid;
			keep.uuid = uuid;
			return c.Ok(Blocks.PlayerInfo(keep));
		}

		/// <summary>The stamp's reward (tm_login_bonus_item_info row of this bonus and count) goes to the present box.</summary>
		private static void StampReward(Call c, PlayerState p)
		{
			foreach (var row in c.Master.Table("tm_login_bonus_item_info"))
			{
				if (Master.Field(row, "bonus_id") == p.login_bonus_id && Master.Field(row, "login_count") == p.login_bonus_count)
				{
					Gifts.Give(p, null, PresentKind.LoginBonus, Master.Field(row, "get_money"), Master.Field(row, "get_ticket"),
						Master.Field(row, "get_ticket_piece"), Master.Field(row, "get_exp"), (uint)Master.Field(row, "get_item_template_id"),
						(int)Master.Field(row, "get_item_count"));
				}
			}
		}

		private static int Day(int unixTime)
		{
			return unixTime <= 0 ? -1 : (int)(DateTimeOffset.FromUnixTimeSeconds(unixTime).ToOffset(TimeSpan.FromHours(9)).Date - DateTime.UnixEpoch.Date).TotalDays;
		}
	}
}
