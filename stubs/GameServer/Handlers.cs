// The game server's stand-in: the table of handlers keyed by ApiName (one per command of TalroraNetCommandExtension.API_LIST).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>The commands answered without a logged-in player.</summary>
		private static readonly HashSet<string> WithoutPlayer = new HashSet<string>
		{
			"login_player_email", "login_player_gid_uuid", "login_player_udid", "get_player_info_gid_uuid",
			"get_maintenance_gid_uuid", "get_maintenance_udid", "check_player_gid_uuid", "check_player_udid",
			"use_gid", "use_uuid", "get_maintenance", "get_server_time", "set_debug_data",
		};

		public static Dictionary<string, Func<Call, Reply>> All()
		{
			var table = new Dictionary<string, Func<Call, Reply>>();
			Account(table);
			Town(table);
			Objects(table);
			Friends(table);
			Presents(table);
			Shop(table);
			Minigame(table);
			Social(table);
			var checkedTable = new Dictionary<string, Func<Call, Reply>>();
			foreach (var pair in table)
			{
				var handler = pair.Value;
				checkedTable[pair.Key] = WithoutPlayer.Contains(pair.Key) ? handler
					: call => call.Player == null ? call.Fail(Results.NoPlayer) : handler(call);
			}
			return checkedTable;
		}
	}
}
