/*
 * Holds the game's server-side state as static properties read from the shared network cache. Init
 * fetches each list from TalroraNetCache by its ServerClassCode, runs Init on the lists that need
 * it, and calls the Update* helpers. It then loads the town level table, which AddTownExp relies
 * on. The Add* methods change counters in TownInfo or PlayerInfo, clamp them, and raise the
 * matching event so listeners can read the new value. The Update* methods can be called again
 * later to re-read a single cache entry.
 */
using UnityEngine;
using System;
using MeldavelMC;
using MeldavelMC.Unity;
using Talrora.Net;
using Talrora.Net.Cache;

namespace Talrora
{
	public static class GameDataManager
	{
		//	ユーザー情報
	public static roc_login_player LoginPlayer {
			get;
			private set;
		}
		
		//	ユーザー情報
	public static roc_player_info PlayerInfo {
			get;
			private set;
		}
	
		//	タウン情報
	public static roc_town_info TownInfo {
			get;
			private set;
		}
		
		//	家具情報
	public static roc_decoration_list DecorationList {
			get;
			private set;
		}
		
		//	家具配置情報
	public static roc_house_list HouseList {
			get;
			private set;
		}
		
		//	物置で家の配置情報
	public static roc_object_list ObjectList {
			get;
			private set;
		}
		
		//	プランター情報
	public static roc_planter_list PlanterList {
			get;
			private set;
		}
		
		//	パズル情報
	public static roc_puzzle_list PuzzleList {
			get;
			private set;
		}
		
		//	ショップ情報
	public static roc_shop_list ShopList {
			get;
			private set;
		}
		
		//	クエスト情報
	public static roc_quest_list QuestList {
			get;
			private set;
		}
		
		public static roc_total_info TotalInfo {
			get;
			private set;
		}
		
		//	図鑑情報
	public static roc_picture_book_list PictureBookList {
			get;
			private set;
		}
		
		//	フレンド情報
	public static roc_friend_tap_player_list FriendTapPlayerList {
			get;
			private set;
		}
		
		//	倉庫情報
	public static roc_back_object_list BackObjectList {
			get;
			private set;
		}
		
		//	ガチャ情報
	public static roc_gacha_list GachaList {
			get;
			private set;
		}
		
		//	ガチャの挑戦記録
	public static roc_gacha_play_list GachaPlayList {
			get;
			private set;
		}
		
	//	ログインボーナス
	public static roc_login_bonus_info LoginBonusInfo {
			get;
			private set;
		}

	//	フレンド
	public static roc_friend_list FriendList {
			get;
			private set;
		}
		
	//	お知らせ
	public static roc_friend_action_list FriendActionList {
			get;
			private set;
		}
		
		public static uint GrowCount
		{
			get;
			set;
		}
		
		
		/// <summary>
		/// Town level table, set at the end of Init. AddTownExp uses it to turn experience into a
		/// level and a level into its experience threshold.
		/// </summary>
		private static Talrora.Net.tm_town_levelup_info townLevelupInfo;
		
		/// <summary>
		/// These events carry no arguments. They fire after the value has already changed, so
		/// handlers read the new value from the properties.
		/// </summary>
		public static event Action LevelupDelegate;
		public static event Action ChangeExpDelegate;
		public static event Action ChangeMoneyDelegate;
		public static event Action ChangeTicketDelegate;
		public static event Action ChangeTicketPieceDelegate;
		
		public static void Init () {
			PlayerInfo = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_player_info) as roc_player_info;
			TownInfo = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_town_info) as roc_town_info;
			DecorationList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_decoration_list) as roc_decoration_list;
			HouseList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_house_list) as roc_house_list;
			ObjectList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_object_list) as roc_object_list;
			PuzzleList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_puzzle_list) as roc_puzzle_list;
			ShopList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_shop_list) as roc_shop_list;
			QuestList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_quest_list) as roc_quest_list;
			TotalInfo = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_total_info) as roc_total_info;
			PictureBookList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_picture_book_list) as roc_picture_book_list;
			FriendTapPlayerList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_friend_tap_player_list) as roc_friend_tap_player_list;
			BackObjectList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_back_object_list) as roc_back_object_list;
			GachaList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_gacha_list) as roc_gacha_list;
			GachaPlayList  = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_gacha_play_list) as roc_gacha_play_list;

			// Only these four lists get their own Init after the fetch. Each call throws if the
			// cast with "as" left the property null.
			QuestList.Init ();
			PictureBookList.Init();
			GachaList.Init();
			GachaPlayList.Init();
			
			
			// Init reuses the Update* helpers, so the first load and later refreshes read the
			// cache in the same way.
			UpdateFriendList();
			UpdateLoginBonusInfo ();
			UpdateFriendActionList ();
			UpdatePlanterList ();
			UpdateMinigameInfo ();
			

			// ItemTemplateManager is created in TalroraApp.Start. Init must therefore run after
			// that Start, or this dereference throws.
			townLevelupInfo = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_town_levelup_info> ();
		}
		
		/// <summary>
		/// Init never sets LoginPlayer; only this setter does. SetTotalInfo replaces the TotalInfo
		/// that Init read from the cache.
		/// </summary>
		public static void SetLoginPlayer (roc_login_player ro) {
			LoginPlayer = ro;
		}
		
		public static void SetTotalInfo (roc_total_info ro) {
			TotalInfo = ro;
		}

		public static void UpdateFriendList()
		{
			FriendList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_friend_list) as roc_friend_list;
			// FriendList.Init runs on every refresh, so the new list is prepared the same way as
			// the first one.
			FriendList.Init ();
		}
		
		public static void UpdateLoginBonusInfo () {
			LoginBonusInfo = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_login_bonus_info) as roc_login_bonus_info;
		}
		
		public static void UpdateFriendActionList()
		{
			FriendActionList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_friend_action_list) as roc_friend_action_list;
		}

		public static void UpdatePlanterList()
		{
			PlanterList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_planter_list) as roc_planter_list;
		}
		
		private static Talrora.Net.roc_minigame_list minigameList;

		public static void UpdateMinigameInfo () {
			minigameList = TalroraNetCache.SharedInstance.Get (ServerClassCode.roc_minigame_list) as roc_minigame_list;
		}
		
		/// <summary>
		/// Searches the list in order and returns the first entry whose minigame_id matches, or
		/// null if none does. UpdateMinigameInfo must have run first, or minigameList is null.
		/// </summary>
		public static minigame_info GetMinigameInfo (uint minigame_id) {
			foreach(var i in minigameList.roc_minigame_info) {	
				if (i.minigame_id == minigame_id) {
					return i;
				}
			}
			return null;
		}

		private static string currentGCId;

		/// <summary>
		/// Records the Game Center ID for later comparison. It stays empty when the player is not
		/// logged in.
		/// </summary>
		public static void SetCurrentGameCenterId()
		{
			currentGCId = string.Empty;
			if (!GameCenter.IsLogin)
			{
				return;
			}
			currentGCId = GameCenter.GameCenterId;
		}

		/// <summary>
		/// Returns true only when the player is logged in now, an ID was recorded by
		/// SetCurrentGameCenterId, and that recorded ID equals g_id.
		/// </summary>
		public static bool IsSameGameCenterId(string g_id)
		{
			if (!GameCenter.IsLogin)
			{
				return false;
			}

			if (string.IsNullOrEmpty(currentGCId))
			{
				return false;
			}
			
			return currentGCId == g_id;
		}

		public static void AddTownExp (uint add) {
			if (add == 0) {
				return;
			}
			
			// When the next threshold is not above the base threshold, experience is not added at
			// all and no event fires.
			if ((GameDataManager.TownInfo.next_exp - GameDataManager.TownInfo.base_exp <= 0)) {
				return;
			}
			GameDataManager.TownInfo.experience+=add;
			short newLevel = townLevelupInfo.GetLevel(GameDataManager.TownInfo.experience);
			
			MCDebug.Log ("exp="+GameDataManager.TownInfo.experience+" lv="+GameDataManager.TownInfo.level+" newLv="+newLevel);
			
			// The level rises by at most one step per call, even if GetLevel reports a higher
			// level. The base and next thresholds are then recomputed for that one new level.
			if(GameDataManager.TownInfo.level < newLevel) {
				GameDataManager.TownInfo.level++;
				GameDataManager.TownInfo.base_exp = townLevelupInfo.GetExp(GameDataManager.TownInfo.level);
				GameDataManager.TownInfo.next_exp = townLevelupInfo.GetExp((short)(GameDataManager.TownInfo.level+1));
				if(LevelupDelegate != null) {
					LevelupDelegate();
				}
			}
			
			// This fires after every nonzero add, and after LevelupDelegate when a level was
			// gained.
			if(ChangeExpDelegate!=null) {
				ChangeExpDelegate();
			}
			
		}

		public static void AddMoney (int add) {
			if (add == 0) {
				return;
			}
			
			// A negative add that takes the total below zero sets money to 0. For example, 50 +
			// (-80) = -30, so money becomes 0.
			if((int)GameDataManager.PlayerInfo.money+add < 0) {
				GameDataManager.PlayerInfo.money = 0;
			}
			else {
				// The sum is computed as a long so that adding to a uint cannot wrap.
				GameDataManager.PlayerInfo.money=(uint)((long)GameDataManager.PlayerInfo.money+add);
			}

			// For example, 99999990 + 20 = 100000010, which is then stored as 99999999.
			if (GameDataManager.PlayerInfo.money > 99999999) {
				// 所持ゴールド最大99999999
				GameDataManager.PlayerInfo.money = 99999999;
			}
			
			if(ChangeMoneyDelegate!=null) {
				ChangeMoneyDelegate();
			}
		}

		public static void AddTicket (int add) {
			if (add == 0) {
				return;
			}
			
			// Same clamp as AddMoney: the result never goes below 0, and it is capped at 9999
			// below.
			if((int)GameDataManager.PlayerInfo.total_ticket+add < 0) {
				GameDataManager.PlayerInfo.total_ticket = 0;
			}
			else {
				GameDataManager.PlayerInfo.total_ticket=(uint)((long)GameDataManager.PlayerInfo.total_ticket+add);
			}

			if (GameDataManager.PlayerInfo.total_ticket > 9999) {
				// 所持ちかた最大9999
				GameDataManager.PlayerInfo.total_ticket = 9999;
			}
			
			if(ChangeTicketDelegate!=null) {
				ChangeTicketDelegate();
			}
		}

		public static void AddTicketPiece (int add) {
			if (add == 0) {
				return;
			}
			
			// Same pattern again. A result of 25 + 10 = 35 is capped to 30 below.
			if((int)GameDataManager.PlayerInfo.ticket_piece+add < 0) {
				GameDataManager.PlayerInfo.ticket_piece = 0;
			}
			else {
				GameDataManager.PlayerInfo.ticket_piece=(uint)((long)GameDataManager.PlayerInfo.ticket_piece+add);
			}

			if (GameDataManager.PlayerInfo.ticket_piece > 30) {
				// 所持ちかた最大30
				GameDataManager.PlayerInfo.ticket_piece = 30;
			}
			
			if(ChangeTicketPieceDelegate!=null) {
				ChangeTicketPieceDelegate();
			}
		}

		
		/// <summary>
		/// Returns None when the quest list has not been loaded; otherwise QuestList.Update decides
		/// the result.
		/// </summary>
		public static roc_quest_list.QuestUpdateState UpdateQuest() {
			if (QuestList == null) {
				return roc_quest_list.QuestUpdateState.None;
			}
			
			return QuestList.Update ();
		}
	}
}
