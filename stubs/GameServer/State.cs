// The game server's stand-in: the per-player state, seeded from data/server/seed.json and kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	/// <summary>A thing placed in a town (shop, house, planter, carpet, decoration, the minigame building).</summary>
	public class PlacedObject
	{
		public uint item_template_id;
		public int item_index_x_y;
		public short way_type;
		public byte status;
		public int start_time;
		public int end_time;
		public int dead_time;
		public uint seed_id;
		public uint decoration_id;

		public PlacedObject Copy()
		{
			return (PlacedObject)MemberwiseClone();
		}

		/// <summary>The catalogue's kind of a template id (its third byte), as the client tells them apart.</summary>
		public static int KindOf(uint templateId)
		{
			return (int)((templateId >> 16) & 0xff);
		}

		public const int Decoration = 0x10;
		public const int Planter = 0x11;
		public const int Shop = 0x12;
		public const int Carpet = 0x13;
		public const int House = 0x14;
		public const int Minigame = 0x16;

		/// <summary>The world (item_index_x_y's top byte) and the cell: world &lt;&lt; 24 | x &lt;&lt; 12 | y.</summary>
		public static (int world, int x, int y) Cell(int itemIndexXY)
		{
			return ((itemIndexXY >> 24) & 0xff, (itemIndexXY >> 12) & 0xfff, itemIndexXY & 0xfff);
		}
	}

	public class ItemCount
	{
		public uint item_template_id;
		public int count;
	}

	public class FriendLink
	{
		public uint player_id;
		/// <summary>1: I applied, 2: they applied to me, 3: friends (FriendStatus).</summary>
		public byte status;
		public int application_time;
		public int send_present_count;
		public int get_present_count;
		public int send_tap_count;
		public int get_tap_count;
		public int last_tap_time;
		public int last_present_time;
	}

	public class Present
	{
		public uint item_index;
		public int type;
		public uint target_player_id;
		public string target_name = "";
		public int get_money;
		public int get_ticket;
		public int get_exp;
		public int get_ticket_piece;
		public uint get_item_template_id;
		public int get_item_count;
		public int comment_id;
		public int get_time;
	}

	public class QuestState
	{
		public uint quest_id;
		public byte status;
		public int clear_count;
		public int first_clear_time;
		public int new_clear_time;
	}

	/// <summary>A gacha's item (its tm_gacha_item_list Index) that the player drew, and how often.</summary>
	public class GachaDraw
	{
		public uint gacha_id;
		public short get_index;
		public short get_count;
	}

	public class PlayLog
	{
		public uint player_id;
		public uint target_player_id;
		public int type;
		public uint item_template_id;
		public int value;
		public int time;
	}

	public class MinigameState
	{
		public uint minigame_id;
		public int high_score;
		public int rank;
		public int play_count;
		public int last_play_time;
		public int grow_count;
		public int good_plays;
		public bool playing;
	}

	public class PlayerState
	{
		public uint player_id;
		public string gid = "";
		public string uuid = "";
		public string udid = "";
		public string mail = "";
		public string password = "";
		public string player_name = "";
		public int is_create_player;
		public int tutorial_count;
		public string invite_code = "";
		public int invite_flag;
		public uint icon_id;
		public string language = "";
		public string device = "";
		public string twitter_id = "";
		public string facebook_id = "";
		public string device_token = "";
		public int is_push_notification;
		public int is_review_ios;
		public int is_review_android;
		public int reward_flag;
		public int reward_check_count;
		public int last_friend_tap_time;
		public int tweet_time;
		public int feed_time;
		public int line_time;

		public uint money;
		public uint ticket;
		public uint ticket_piece;

		public short town_level = 1;
		public uint experience;
		public uint sizeup_flag;
		public short now_sizeup_pos;
		public int sizeup_start_time;
		public int sizeup_end_time;

		public List<PlacedObject> objects = new List<PlacedObject>();
		public List<ItemCount> back_objects = new List<ItemCount>();
		public List<uint> decorations = new List<uint>();
		public List<FriendLink> friends = new List<FriendLink>();
		public List<Present> presents = new List<Present>();
		public List<QuestState> quests = new List<QuestState>();
		public List<ItemCount> picture_book = new List<ItemCount>();
		public List<PlayLog> play_logs = new List<PlayLog>();
		public List<MinigameState> minigames = new List<MinigameState>();
		public List<ItemCount> minigame_items = new List<ItemCount>();
		public List<ItemCount> gacha_plays = new List<ItemCount>();
		public List<GachaDraw> gacha_draws = new List<GachaDraw>();
		public Dictionary<string, uint> totals = new Dictionary<string, uint>();

		public int login_bonus_id = 1;
		public int login_bonus_count;
		public int login_bonus_get_time;
		public int last_tweet_count;
		public int last_feed_count;
		public int last_line_count;
		public int login_total_count;

		/// <summary>The session id given at the last login ("0" before any).</summary>
		public string session_id = "0";
		public uint next_present_index = 1;
		public string last_receipt_id = "";
		public int last_receipt_state;
		public int last_receipt_template;
		public int last_receipt_time;

		public FriendLink Friend(uint id)
		{
			return friends.FirstOrDefault(f => f.player_id == id);
		}

		public PlacedObject ObjectAt(int itemIndexXY)
		{
			return objects.FirstOrDefault(o => o.item_index_x_y == itemIndexXY);
		}

		public ItemCount Count(List<ItemCount> list, uint templateId, bool create)
		{
			var entry = list.FirstOrDefault(i => i.item_template_id == templateId);
			if (entry == null && create)
			{
				entry = new ItemCount { item_template_id = templateId };
				list.Add(entry);
			}
			return entry;
		}

		public MinigameState Minigame(uint id)
		{
			var game = minigames.FirstOrDefault(m => m.minigame_id == id);
			if (game == null)
			{
				game = new MinigameState { minigame_id = id };
				minigames.Add(game);
			}
			return game;
		}

		/// <summary>Adds to a counter of roc_total_info: the count since its last reset and the all-time "total:" one.</summary>
		public void AddTotal(string name, uint add)
		{
			totals[name] = Total(name) + add;
			totals["total:" + name] = Total("total:" + name) + add;
		}

		public uint Total(string name)
		{
			totals.TryGetValue(name, out var value);
			return value;
		}
	}

	/// <summary>A present code (seed.json's present_codes): usable once per player until end_time (0: no end).</summary>
	public class PresentCode
	{
		public string code = "";
		public int end_time;
		public int get_money;
		public int get_ticket;
		public int get_ticket_piece;
		public int get_exp;
		public uint get_item_template_id;
		public int get_item_count;
		public List<uint> used_by = new List<uint>();
	}

	/// <summary>A ticket product of the store (seed.json's ticket_shop), listed for iOS and Android alike.</summary>
	public class TicketProduct
	{
		public string apple_id = "";
		public uint item_template_id;
		public int ticket;
		public int draw_flag = 1;
		public int sale_flag;
		public int new_arrived;
		public int start_time;
		public int end_time;
		public int price;
	}

	/// <summary>Every player the stand-in knows, behind one lock.</summary>
	public class GameState
	{
		public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
		{
			IncludeFields = true,
			ReadCommentHandling = JsonCommentHandling.Skip,
			AllowTrailingCommas = true,
			WriteIndented = true,
		};

		public readonly object Lock = new object();
		public readonly Dictionary<uint, PlayerState> Players = new Dictionary<uint, PlayerState>();
		public readonly List<PresentCode> PresentCodes = new List<PresentCode>();
		public readonly List<TicketProduct> TicketShop = new List<TicketProduct>();
		/// <summary>The town a new player starts with (seed.json's starter_objects): the tutorial's planter among them.</summary>
		public readonly List<PlacedObject> StarterObjects = new List<PlacedObject>();
		private readonly Random random = new Random();

		private class SeedFile
		{
			public List<PlayerState> players = new List<PlayerState>();
			public List<PresentCode> present_codes = new List<PresentCode>();
			public List<TicketProduct> ticket_shop = new List<TicketProduct>();
			public List<PlacedObject> starter_objects = new List<PlacedObject>();
		}

		/// <summary>The seed file's players, present codes and ticket products; an object's start_time below 0 counts seconds
		/// before the server started (a timer under way), as does a player's login_bonus_get_time (the last stamp).</summary>
		public static GameState Load(string seedPath)
		{
			var state = new GameState();
			if (File.Exists(seedPath))
			{
				var seed = JsonSerializer.Deserialize<SeedFile>(File.ReadAllText(seedPath), Json);
				foreach (var player in seed.players)
				{
					foreach (var o in player.objects.Where(o => o.start_time < 0))
					{
						o.start_time += Call.Now;
					}
					if (player.login_bonus_get_time < 0)
					{
						player.login_bonus_get_time += Call.Now;
					}
					state.Players[player.player_id] = player;
				}
				state.PresentCodes.AddRange(seed.present_codes);
				state.TicketShop.AddRange(seed.ticket_shop);
				state.StarterObjects.AddRange(seed.starter_objects);
			}
			return state;
		}

		public PlayerState Find(uint playerId)
		{
			Players.TryGetValue(playerId, out var player);
			return player;
		}

		public PlayerState Find(Func<PlayerState, bool> match)
		{
			return Players.Values.FirstOrDefault(match);
		}

		/// <summary>A new player, not yet named (is_create_player = 0).</summary>
		public PlayerState Create()
		{
			var player = new PlayerState
			{
				player_id = Players.Count == 0 ? 1001 : Players.Keys.Max() + 1,
				money = 1000,
				ticket = 10,
			};
			player.invite_code = "T" + player.player_id.ToString("D6");
			player.objects.AddRange(StarterObjects.Select(o => o.Copy()));
			Players[player.player_id] = player;
			return player;
		}

		public string NewSessionId()
		{
			return random.Next(10000000, 99999999).ToString();
		}
	}
}
