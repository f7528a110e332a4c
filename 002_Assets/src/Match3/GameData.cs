/*
 * Keeps the state of one match-3 minigame session in a lazily created singleton and exposes it
 * through static properties, so callers never hold the instance. Score, time and hint count are
 * clamped and raise change events. Help-item counts live in a list of server item records kept for
 * the current MinigameId. The expected order is: set MinigameId, call InitItemInfo and InitGame,
 * then call InitLevel each time Level changes. Per-kind vanish counts decide IsLevelup, and the
 * rank and reward-message helpers read template and cache data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Talrora.Net;
using Talrora.Net.Cache;
using MeldavelMC.Unity;
namespace Match3
{
    public class GameData
    {
#region インスタンス
		/// <summary>
		/// Built on first access of SharedInstance. Destroy clears it, so the next access starts
		/// again from zeroed fields, an empty cache and no item list.
		/// </summary>
		private static GameData _instance;
		public static GameData SharedInstance{
			get{
				if (_instance == null){
					_instance = new GameData();
				}
				return _instance;
			}
		}
#endregion

		private uint _minigameId;
		/// <summary>
		/// MinigameId must be set before InitGame, InitItemInfo, RankInfos and GetMinigameInfo,
		/// because all of them key their lookups by it.
		/// </summary>
		public static uint MinigameId{
			get{return SharedInstance._minigameId;}
			set{SharedInstance._minigameId = value;}
		}
		
		private uint _score;
		public static uint Score{
			get{return SharedInstance._score;}
			set{
				if(SharedInstance._score == value) return;
				
				// The equality check runs on the raw value and the clamp runs after it. With
				// _score already at MaxScore, setting MaxScore + 5 still passes the check, stores
				// MaxScore again and fires the event again with the same value.
				SharedInstance._score = (uint)Mathf.Clamp((int)value, 0, (int)Define.MaxScore);
				if(SharedInstance.OnChangeScoreEvent != null) SharedInstance.OnChangeScoreEvent(SharedInstance._score);
			}
		}
		public event Action<uint> OnChangeScoreEvent;
		
        private float _time;
		public static float Time{
			get{return SharedInstance._time;}
			set{
				if(SharedInstance._time == value) return;
				// The clamp reads MinigameInfo.max_time, so InitGame must have loaded
				// _minigameInfo first. Otherwise the setter dereferences null. Listeners receive
				// the clamped time.
				SharedInstance._time = Mathf.Clamp(value, 0, MinigameInfo.max_time);
				if(SharedInstance.OnChangeTimeEvent != null) SharedInstance.OnChangeTimeEvent(SharedInstance._time);
			}
		}
		public event Action<float> OnChangeTimeEvent;
		
		private int _level;
		public static int Level{
			get{return SharedInstance._level;}
			set{
				if(SharedInstance._level != value){
					SharedInstance._level = value;
				}
			}
		}
		
		public event Action<int> OnChangeHintEvent;
		private int _hintNum;
		public static int HintNum{
			get{return SharedInstance._hintNum;}
			set{
				if(SharedInstance._hintNum == value) return;
				// InitGame sets 4 and each InitLevel adds one, so Define.MaxHintNum is the ceiling
				// for that growth.
				SharedInstance._hintNum = Mathf.Clamp(value, 0, Define.MaxHintNum);
				if(SharedInstance.OnChangeHintEvent != null) SharedInstance.OnChangeHintEvent(SharedInstance._hintNum);
			}
		}

		public event Action<int> OnChangeRandomVanishEvent;
		/// <summary>
		/// This getter reports 0 when no record exists. The setter creates a zero-count record for
		/// the current minigame and registers it through SetItemInfo before applying the value, so
		/// later reads find the same object. The count is clamped to 0..999, and the event carries
		/// the clamped count.
		/// </summary>
		public static int RandomVanishNum{
			get{
                minigame_item_info item = GetItemInfo(Define.HelpItemId_RandomVanish);
                if(item == null) return 0;
                return item.count;
            }
            set{
                minigame_item_info item = GetItemInfo(Define.HelpItemId_RandomVanish);
                if(item == null){
                    item = new minigame_item_info();
                    item.minigame_id = GameData.MinigameId;
                    item.item_template_id = Define.HelpItemId_RandomVanish;
                    item.count = 0;
                    SetItemInfo(item);
                }
                if(item.count == value) return;
                item.count = Mathf.Clamp(value, 0, 999);
                if(SharedInstance.OnChangeRandomVanishEvent != null) SharedInstance.OnChangeRandomVanishEvent(item.count);
            }
		}

		/// <summary>
		/// A plain counter with no clamp and no event, unlike RandomVanishNum.
		/// </summary>
		private int _useRandomVanishNum;
		public static int UseRandomVanishNum{
			get{return SharedInstance._useRandomVanishNum;}
			set{SharedInstance._useRandomVanishNum = value;}
		}


		public event Action<int> OnChangeShuffleEvent;
		/// <summary>
		/// Follows the same create-if-missing, clamp to 0..999 and notify pattern as
		/// RandomVanishNum, using the shuffle item id.
		/// </summary>
		public static int ShuffleNum{
			get{
                minigame_item_info item = GetItemInfo(Define.HelpItemId_Shuffle);
                if(item == null) return 0;
                return item.count;
            }
            set{
                minigame_item_info item = GetItemInfo(Define.HelpItemId_Shuffle);
                if(item == null){
                    item = new minigame_item_info();
                    item.minigame_id = GameData.MinigameId;
                    item.item_template_id = Define.HelpItemId_Shuffle;
                    item.count = 0;
                    SetItemInfo(item);
                }
                if(item.count == value) return;
                item.count = Mathf.Clamp(value, 0, 999);
                if(SharedInstance.OnChangeShuffleEvent != null) SharedInstance.OnChangeShuffleEvent(item.count);
            }
		}


		private int _useShuffleNum;
		public static int UseShuffleNum{
			get{return SharedInstance._useShuffleNum;}
			set{SharedInstance._useShuffleNum = value;}
		}


		public event Action<int> OnChangeTimeAddEvent;
		/// <summary>
		/// Follows the same pattern as RandomVanishNum, using the time-add item id.
		/// </summary>
		public static int TimeAddNum{
			get{
                minigame_item_info item = GetItemInfo(Define.HelpItemId_TimeAdd);
                if(item == null) return 0;
                return item.count;
            }
            set{
                minigame_item_info item = GetItemInfo(Define.HelpItemId_TimeAdd);
                if(item == null){
                    item = new minigame_item_info();
                    item.minigame_id = GameData.MinigameId;
                    item.item_template_id = Define.HelpItemId_TimeAdd;
                    item.count = 0;
                    SetItemInfo(item);
                }
                if(item.count == value) return;
                item.count = Mathf.Clamp(value, 0, 999);
                if(SharedInstance.OnChangeTimeAddEvent != null) SharedInstance.OnChangeTimeAddEvent(item.count);
            }
		}

		private int _useTimeAddNum;
		public static int UseTimeAddNum{
			get{return SharedInstance._useTimeAddNum;}
			set{SharedInstance._useTimeAddNum = value;}
		}


		private int _combo;
		public static int Combo{
			get{return SharedInstance._combo;}
			set{
				if(SharedInstance._combo != value){
					SharedInstance._combo = value;
				}
			}
		}
		
		/// <summary>
		/// Clamped to 0..10. InitLevel copies this value into AppearSpDropNum.
		/// </summary>
		private int _vanishedSpDropNum;
		public static int VanishedSpDropNum{
			get{return SharedInstance._vanishedSpDropNum;}
			set{
				if(SharedInstance._vanishedSpDropNum != value){
					SharedInstance._vanishedSpDropNum = Mathf.Clamp(value,0,10);
				}
			}
		}
		
		private int _appearSpDropNum;
		public static int AppearSpDropNum{
			get{return SharedInstance._appearSpDropNum;}
			set{
				if(SharedInstance._appearSpDropNum != value){
					SharedInstance._appearSpDropNum = Mathf.Clamp(value,0,10);
				}
			}
		}

		/// <summary>
		/// Holds one slot per drop kind, indexed by kind. AddVanishedNum fills the slots,
		/// ResetVanishedNum clears them, and IsLevelup reads them.
		/// </summary>
		private uint[] vanishedNum = new uint[Define.MaxDropNum];

        private List<minigame_item_info> _itemInfos;
		private tm_minigame_info_0_list _minigameInfo;
		public static tm_minigame_info_0_list MinigameInfo{
			get{return SharedInstance._minigameInfo;}
		}
		
		private tm_minigame_levelup_info_0_list _levelupInfo;
		public static tm_minigame_levelup_info_0_list LevelupInfo{
			get{return SharedInstance._levelupInfo;}
		}
		
        private bool _isFinishedReqPresentList;
        public static bool IsFinishedReqPresentList{
            get{return SharedInstance._isFinishedReqPresentList;}
            set{SharedInstance._isFinishedReqPresentList = value;}
        }
        
        private roc_minigame_end _minigameEnd;
        public static roc_minigame_end MinigameEnd{
            get{return SharedInstance._minigameEnd;}
            set{SharedInstance._minigameEnd = value;}
        }
        
        private bool _isMinigameEndFinished;
        public static bool IsMinigameEndFinished{
            get{return SharedInstance._isMinigameEndFinished;}
            set{SharedInstance._isMinigameEndFinished = value;}
        }
        
        private bool _isDisplayOtherButton;
        public static bool IsDisplayOtherButton{
            get{return SharedInstance._isDisplayOtherButton;}
            set{SharedInstance._isDisplayOtherButton = value;}
        }

		/// <summary>
		/// Holds the whole level-up table. InitLevel and IsLevelup look rows up in it by level.
		/// </summary>
		private tm_minigame_levelup_info_0 _cachedLvupInfo;
		public static tm_minigame_levelup_info_0 CachedLvupInfo{
			get{return SharedInstance._cachedLvupInfo;}
		}
		
		private tm_minigame_rank_info_list[] _rankinfos;
		public static tm_minigame_rank_info_list[] RankInfos{
			get{
				// Fetched once per instance, keyed by MinigameId at first access. A later change
				// of MinigameId is not reflected until Destroy runs.
				if(SharedInstance._rankinfos == null){
					tm_minigame_rank_info rankInfo = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_minigame_rank_info>();
					SharedInstance._rankinfos = rankInfo.Get(GameData.MinigameId);
				}
				return SharedInstance._rankinfos;
			}
		}

		public static void Destroy(){
			_instance = null;
		}

		//このゲーム用初期化
		public static void InitGame(){
		
			// Loads _minigameInfo before Time is assigned, because the Time setter clamps against
			// MinigameInfo.max_time.
			tm_minigame_info_0 info = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_minigame_info_0>();
			SharedInstance._minigameInfo = info.Get((int)GameData.MinigameId);
			
			SharedInstance._cachedLvupInfo = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_minigame_levelup_info_0>();

			// The setters skip equal values, so on a fresh instance Score = 0 raises no
			// OnChangeScoreEvent. Only changed values notify listeners.
			Score = 0;
			Level = 1;
			HintNum = 4;
			Time = MinigameInfo.max_time;
			ResetVanishedNum();
			VanishedSpDropNum = 0;
			AppearSpDropNum = 0;
			
		}
		
		//レベルごとの初期化
		public static void InitLevel(){
			// Leaves _levelupInfo null if the table has no row for Level. In that case IsLevelup
			// returns false.
			SharedInstance._levelupInfo = SharedInstance._cachedLvupInfo.Get(Level);
			if(GameData.Level > 1){
				// Level 1 keeps the full time from InitGame. Later levels restart at a share of
				// max_time. For example, max_time 60 and reset_time_per 50 give 60 * 50 / 100 =
				// 30.
				GameData.Time = GameData.MinigameInfo.max_time * LevelupInfo.reset_time_per / 100;
			}
			// The hint count grows every level. Right after InitGame, level 1 starts with 4 + 1 =
			// 5 hints, within Define.MaxHintNum.
			HintNum++;
			ResetVanishedNum();
			// Special drops that were vanished in the previous level become the number of special
			// drops allowed to appear in this one.
			AppearSpDropNum = VanishedSpDropNum;
		}

        public static void InitItemInfo(roc_minigame_item_list list){
            // Replaces any previous list, even when list is null. A null list therefore leaves an
            // empty list, and the item counts read 0. Records for other minigames are dropped.
            SharedInstance._itemInfos = new List<minigame_item_info>();
            if(list == null) return;
            foreach(minigame_item_info item in list.roc_minigame_item_info){
                if(item.minigame_id != MinigameId) continue;
                SharedInstance._itemInfos.Add(item);
            }
        }

        /// <summary>
        /// Ignores records for other minigames. Replaces the entry with the same item_template_id,
        /// otherwise appends one, so entries added here stay unique per template id.
        /// </summary>
        public static void SetItemInfo(minigame_item_info info){

            if(info.minigame_id != MinigameId) return;

            for(int i = 0;i < SharedInstance._itemInfos.Count;i++){
                if(SharedInstance._itemInfos[i].minigame_id != info.minigame_id) continue;
                if(SharedInstance._itemInfos[i].item_template_id != info.item_template_id) continue;
                SharedInstance._itemInfos[i] = info;
                return;
            }
            SharedInstance._itemInfos.Add(info);
        }

        /// <summary>
        /// Returns the first record with a matching template id, or null. The list must already
        /// exist, since foreach over a null list throws.
        /// </summary>
        public static minigame_item_info GetItemInfo(uint item_template_id){
            foreach(minigame_item_info item in SharedInstance._itemInfos){
                if(item.item_template_id == item_template_id) return item;
            }
            return null;
        }

		//落ちてきたスプライトの要素ごとの消した数を加算する(スペシャルドロップ用)
		public static void AddVanishedNum(int index,uint add){
			// Indexes past the end are ignored. Each count is capped at Define.MaxVnishedNum.
			if(SharedInstance.vanishedNum == null || index >= SharedInstance.vanishedNum.Length) return;
			SharedInstance.vanishedNum[index] += add;
			if(SharedInstance.vanishedNum[index] > Define.MaxVnishedNum){SharedInstance.vanishedNum[index] = Define.MaxVnishedNum;}
		}
		
		//落ちてきたスプライトの要素ごとの消した数を初期化する(スペシャルドロップ用)
		public static void ResetVanishedNum(){
			for(int i = 0;i < Define.MaxDropNum;i++){
				SharedInstance.vanishedNum[i] = 0;
			}
		}
		
		//落ちてきたスプライトの要素ごとの消した数を得る(スペシャルドロップ用)
		public static uint GetVanishedNum(int index){
			if(SharedInstance.vanishedNum == null || index >= SharedInstance.vanishedNum.Length) return 0;
			return SharedInstance.vanishedNum[index];
		}
		
		//このレベルをクリアしたか
		public static bool IsLevelup(){
			// Returns false before InitLevel has set LevelupInfo, and false on the last level,
			// where there is no row for Level + 1. Otherwise kinds 0..drop_kind_num-1 must each
			// reach lvup_cond_num. For example, with 3 kinds, a condition of 10 and counts
			// {12,10,9}, the result is false.
			if(LevelupInfo == null) return false;
			if(SharedInstance._cachedLvupInfo.Get(Level + 1) == null) return false;
			//すべて消えてるかチェック
			for(int i = 0;i < LevelupInfo.drop_kind_num;i++){
				if(GetVanishedNum(i) < LevelupInfo.lvup_cond_num) return false;
			}
			return true;
		}

		//引数のスコアのランク情報を返す
		public static tm_minigame_rank_info_list GetRankInfo(uint score){
			// Walks from the end and returns the first entry whose rank_score the score reaches,
			// which relies on ascending thresholds. With thresholds {0,1000,5000}, a score of 3000
			// returns index 1. Scores below every threshold get entry 0, and an empty table gives
			// null.
			if(RankInfos.Length <= 0) return null;
			for(int i = RankInfos.Length - 1;i >= 0;i--){
				if(score >= RankInfos[i].rank_score) return RankInfos[i];
			}
			return RankInfos[0];
		}
		
		//現在のランクを返す
		public static tm_minigame_rank_info_list GetCurrentRankInfo(){
			return GetRankInfo(Score);
		}

		/// <summary>
		/// Builds the label for the current event's reward by taking the first positive field in
		/// this order: ticket, money, exp, ticket piece, item. When the player is already at the
		/// item limit, the minigame's *_over fields are checked in the same order as a substitute.
		/// Any failed lookup, or no reward at all, returns an empty string.
		/// </summary>
		public static string GetRankAItemMessage(tm_minigame_info_list minigameInfo){

			if(minigameInfo == null) return string.Empty;

			tm_minigame_event_item info = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_minigame_event_item>();
			if(info == null) {MCDebug.LogError("0 tm_minigame_event_item == nullpo"); return string.Empty;}

			tm_minigame_event_item_list item = info.GetCurrentEvent(GameData.MinigameId);
			if(item == null) {MCDebug.LogError("0 tm_minigame_event_item_list == nullpo"); return string.Empty;}

			string message = string.Empty;

			if(item.get_ticket > 0){
				message = string.Format(Localization.instance.Get("GACHA_011"), item.get_ticket);
			}
			else if(item.get_money > 0){
				message = string.Format(Localization.instance.Get("GACHA_010"), item.get_money); 
			}
			else if(item.get_exp > 0){
				message = string.Format(Localization.instance.Get("GACHA_012"), item.get_exp); 
			}
			else if(item.get_ticket_piece > 0){
				message = string.Format(Localization.instance.Get("GACHA_013"), item.get_ticket_piece); 
			}
			else if(item.get_item > 0){

				// When the item is maxed and none of the *_over fields is positive, message stays
				// empty.
				if(IsItemMax(item.get_item)){

					if(minigameInfo.get_ticket_over > 0){
						message = string.Format(Localization.instance.Get("GACHA_011"), minigameInfo.get_ticket_over);
					}
					else if(minigameInfo.get_money_over > 0){
						message = string.Format(Localization.instance.Get("GACHA_010"), minigameInfo.get_money_over);
					}
					else if(minigameInfo.get_exp_over > 0){
						message = string.Format(Localization.instance.Get("GACHA_012"), minigameInfo.get_exp_over);
					}
					else if(minigameInfo.get_ticket_piece_over > 0){
						message = string.Format(Localization.instance.Get("GACHA_013"), minigameInfo.get_ticket_piece_over);
					}
					else if(minigameInfo.get_item_over > 0){
						// The localization key uses the item id as 8-digit uppercase hex. For
						// example, 255 becomes "ITEM_NAME_000000FF".
						message = Localization.instance.Get("ITEM_NAME_" + minigameInfo.get_item_over.ToString("X8"));
					}

				}
				else{

					message = Localization.instance.Get("ITEM_NAME_" + item.get_item.ToString("X8"));
				}

			}
			else{
				return string.Empty;
			}

			return message;
		}

		/// <summary>
		/// Returns false for ids of 0 or below, for unknown templates, and for set_max 999, which
		/// means no limit. Otherwise it adds placed builds to pending presents and compares the
		/// total with set_max. For example, set_max 3 with 2 placed and 1 in presents gives true.
		/// </summary>
		public static bool IsItemMax(int item_template_id)
		{
			if(item_template_id <= 0) return false;

			MapObjectInfo.Item item = MapObjectInfo.GetItemFromID(item_template_id);
			if(item == null) return false;	//アイテムテンプレートが見つからなかった

			if(item.set_max == 999) return false;	//上限なしの場合はfalse
			
			int num = MapObjectPutList.GetItemBuildCount(item_template_id);
			
			//プレゼントで持っている数をさらに加算
			roc_present_list list = TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_present_list) as roc_present_list;
			// The present list comes from the network cache and may be absent. In that case only
			// placed items count.
			if(list != null){
				num += list.GetItemCount((uint)item_template_id);
			}

			return item.set_max <= num;
		}

		public static int GetGrowingNum(){

			// Counts GrowFlower items whose endTime is still later than the current server time.
			// Finished ones are skipped by the empty branch.
			List<MapObjectPutList.Item> growingItemList = MapObjectPutList.GetItemWithState(MapObjectPutList.State.GrowFlower);
			int growingNum = 0;
			foreach(MapObjectPutList.Item item in growingItemList){
				if(item.endTime <= MCSystem.GetUnixTimeServerTime()){ //終わっているイベント
				}
				else{
					growingNum++; 
				}
			}

			return growingNum;
		}

        private tm_minigame_info_list tm_minigameInfo;
        /// <summary>
        /// Caches the row for MinigameId on the first successful lookup. When the template manager
        /// returns null, nothing is cached, so the next call tries again.
        /// </summary>
        public static tm_minigame_info_list GetMinigameInfo()
        {
            if (SharedInstance.tm_minigameInfo == null)
            {
                var info = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_minigame_info>();
                if (info == null) return null;
                SharedInstance.tm_minigameInfo = info.Get(GameData.MinigameId);
            }
            return SharedInstance.tm_minigameInfo;
        }
    }
}
