/*
 * Turns server messages, delivered as positional object arrays, into typed classes through each
 * class's Parse method, and derives quest progress from them. quest_info looks up its quest
 * template once and caches it. It then picks a counter by the template's clear_type, reading
 * roc_total_info through GameDataManager.TotalInfo, save data, placed map objects, town or
 * picture-book info, and turns it into a 0–100 percentage or a remaining amount. roc_total_info
 * keeps each statistic twice: a lifetime total and a resettable counter. quest_info.ResetTotalInfo
 * zeroes the resettable counter when a quest starts or closes, so those quest types count only
 * activity since then.
 */
using UnityEngine;
using System;
using Ionic.Zlib;

namespace Talrora.Net
{
    /// <summary>
    /// Server-sent quest state plus derived progress. IsClear calls GetProgress, which calls
    /// IsExecute, so a quest that is not open or not in status 1 reads as 0 progress and not clear.
    /// </summary>
    public class quest_info : IMsgPack
	{
		public uint quest_id;
		/// <summary>
		/// Treated as 1 = running by IsExecute and Init; Close sets 2.
		/// </summary>
		public byte status;
		public int clear_count;
		public int first_clear_time;
		public int new_clear_time;
		
		/// <summary>
		/// Filled on the first TemplateData read that finds a template; while the lookup fails it
		/// stays null and is retried on every access.
		/// </summary>
		private tm_quest_list_list _template;		
		
		public quest_info()
		{
		}

		/// <summary>
		/// Reads positions 0–4 in field order. A shorter array throws IndexOutOfRangeException, and
		/// a value out of range for the target type makes Convert throw OverflowException, e.g. a
		/// status of 300.
		/// </summary>
		public void Parse( object[] obj )
		{
			quest_id = Convert.ToUInt32( obj[0] );
			status = Convert.ToByte( obj[1] );
			clear_count = Convert.ToInt32( obj[2] );
			first_clear_time = Convert.ToInt32( obj[3] );
			new_clear_time = Convert.ToInt32( obj[4] );
		}
		
		/// <summary>
		/// Returns null when the template manager has no tm_quest_list or no entry for quest_id;
		/// every caller below checks for that and treats it as not running.
		/// </summary>
		public tm_quest_list_list TemplateData {
			get {
				if ( _template == null ) {
					tm_quest_list tmp = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_quest_list>();
					if( tmp != null ) {
						_template = tmp.Get( (int)quest_id );
					}
				}
				return _template;
			}
		}
		
		public bool IsClear() {
			if( TemplateData == null ) {
				return false;
			}
				
			// GetProgress clamps to 100, so any count at or over the target counts as clear.
			return (GetProgress()==100) ? true : false;
		}
		
		public bool IsExecute() {
			if( TemplateData == null ) {
				return false;
			}
				
			if( TemplateData.IsOpen() == false ) {
				return false;
			}
			
			// All of these must hold: the template is open, status is 1, and draw_flag is nonzero.
			return (status==1 && TemplateData.draw_flag!=0);
		}
		
		/// <summary>
		/// Percent toward the target for the template's clear_type, using truncating integer
		/// division: 2 of 3 gives 66. The result is clamped to 0..100 at the end. A clear_type with
		/// no case returns 0.
		/// </summary>
		public int GetProgress() {
			if( TemplateData == null ) {
				return 0;
			}
			
			if( IsExecute() == false) {
				return 0;
			}
			
			int ret = 0;
			switch( (ServerDefine)TemplateData.clear_type ) {
				
			case ServerDefine.PLAYER_INVALID_ID:
				// 2:ショップ商品のリリース
				if( TemplateData.value_1 > 0 ) {
					// Counts the returned items whose state is not 1. E.g. three items, one with
					// state 1, and value_1 = 4 give way_num 2 and 50.
					MapObjectPutList.Item[] list_data = MapObjectPutList.GetItemsWithIdIncludeLvup( TemplateData.value_0 );
					int way_num = 0;
					foreach( var data in list_data ) {
						if( data.state == 1 ) {
							continue;
						}
						++ way_num;
					}
					ret = ( way_num * 100 ) / TemplateData.value_1;
				}
				
				break;
				
			case ServerDefine.OBJECT_STATUS_BUILDING:
				// 3:ビルドの商品のグレードアップ
				MapObjectPutList.Item[] lv_data = MapObjectPutList.GetItemsWithIdIncludeLvup( TemplateData.value_0 );
				// Starts at -1, so an empty list fails the lv_num > 0 test. Each item's lv is the
				// low 4 bits of templateId, plus one when state is not 1, and the highest wins.
				// E.g. low bits 3 with state 0 give 4, and value_1 = 5 gives 80.
				int lv_num = -1;
				foreach( var data in lv_data ) {
					int lv = ( data.templateId & 0xF);
					if( data.state != 1 ) {
						++ lv;
					}
					if( lv_num < lv ) {
						lv_num = lv;
					}
				}
				if( lv_num > 0 && TemplateData.value_1 > 0) {
					ret = ( lv_num * 100 ) / TemplateData.value_1;
				}
				break;
				
			case ServerDefine.OBJECT_STATUS_SET:
				// 4:ショップ商品の設置数
				MapObjectPutList.Item[] put_data = MapObjectPutList.GetItemsWithIdIncludeLvup( TemplateData.value_0 );
				// All or nothing: set to 100 if any item whose state is not 1 has decorationId
				// equal to value_1, otherwise it stays -1 and ret stays 0.
				int state_num = -1;
				foreach( var data in put_data ) {
					if( data.state == 1 ) {
						continue;
					}
					if( (int)data.decorationId != TemplateData.value_1 ) {
						continue;
					}
					state_num = 100;
				}
				if( state_num > 0 ) {
					ret = state_num;
				}
				break;
				
			case ServerDefine.OBJECT_STATUS_GROW:
				// 5:プレゼント累計受け取り
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(( GameDataManager.TotalInfo.send_present_total_count * 100 ) / TemplateData.value_0);
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_2:
				// 11:マップのエリアUP
				if( GameDataManager.TownInfo != null ) {
					// value_0 selects bit value_0-1 of sizeup_flag. E.g. value_0 = 3 tests mask 4,
					// giving 100 when set and 0 otherwise.
					ret = ((GameDataManager.TownInfo.sizeup_flag & (1 << (TemplateData.value_0-1))) != 0)? 100: 0;
				}
				break;

			case ServerDefine.UNLOCK_TYPE_PRETTY_3:
				// 6:ゲームの起動（ログイン）
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(( GameDataManager.TotalInfo.login_count * 100 ) / TemplateData.value_0);
					}
				}
				break;

			case ServerDefine.UNLOCK_TYPE_PRETTY_4:
				// 7:オープン時間後の収穫
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(( GameDataManager.TotalInfo.harvest_total_count * 100 ) / TemplateData.value_0);
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_5:
				// 12:友達登録
				if( SaveDataManager.SaveData.friendList != null ) {
					if( TemplateData.value_0 > 0 ) {
						int friend_num = SaveDataManager.SaveData.friendList.getFriendCount();
						if( GameDataManager.FriendList != null ) {
							friend_num += GameDataManager.FriendList.GetFriendCount();
						}
						ret = ( friend_num * 100 ) / TemplateData.value_0;
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_6:
				// 13:キャラクターにプレゼント送信
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(( GameDataManager.TotalInfo.send_present_count * 100 ) / TemplateData.value_0);
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_7:
				// 8:収益の合計を受け取ったか
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(( GameDataManager.TotalInfo.receive_proceeds_money * 100 ) / TemplateData.value_0);
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_8:
				// 9:カブの合計を作ったか
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(( GameDataManager.TotalInfo.harvest_money * 100 ) / TemplateData.value_0);
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_9:
				// 14:キャラクターのタップ数
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(( GameDataManager.TotalInfo.character_tap_money * 100 ) / TemplateData.value_0);
					}
				}
				break;
			
			case ServerDefine.UNLOCK_TYPE_QUEST_CLEAR:
				// 19 : キャラクターのタップ（好感度上昇含む)数
				if( TemplateData.value_1 > 0 ) {
					// Tap count of the character chosen by value_0, measured against value_1.
					ret = ( SaveDataManager.SaveData.charaList.GetTapCount( TemplateData.value_0 ) * 100 ) / TemplateData.value_1;
				}
				break;
				
			case ServerDefine.PRESENT_TWEET_LV:
				// 45:全キャラクターにタップ回数
				if( TemplateData.value_0 > 0 ) {
					ret = ( SaveDataManager.SaveData.charaList.GetTapCountAll() * 100 ) / TemplateData.value_0;
				}
				break;
				
			case ServerDefine.PRESENT_FEED_TIME:
				// 46:画像アップ回数
				if( TemplateData.value_0 > 0 ) {
					ret = ( SaveDataManager.SaveData.pictureUploadCount * 100 ) / TemplateData.value_0;
				}
				break;
				
			case ServerDefine.PRESENT_FEED_LV:
				// Measures from a baseline value_2 toward target value_1. E.g. value_2 = 10,
				// value_1 = 30 and get_item_count 20 give (10*100)/20 = 50. A count below the
				// baseline gives a negative value that the clamp below raises to 0.
				picture_book_info book_info = GameDataManager.PictureBookList.Get( TemplateData.value_0 );
				if( book_info != null && TemplateData.value_1 > 0 ) {
					ret = ( ( book_info.get_item_count - TemplateData.value_2 ) * 100 ) / ( TemplateData.value_1 - TemplateData.value_2 );
				}
				break;
				
			case ServerDefine.PRESENT_LINE_TIME:
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(( GameDataManager.TotalInfo.friend_tap_total_count * 100 ) / TemplateData.value_0);
					}
				}
				break;
				
			case ServerDefine.PRESENT_LINE_LV:
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(( GameDataManager.TotalInfo.friend_tap_total_money * 100 ) / TemplateData.value_0);
					}
				}
				break;
				
			case ServerDefine.PRESENT_REWARD:
				// 50:累計プレゼント受け取り数
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(( GameDataManager.TotalInfo.friend_tap_count * 100 ) / TemplateData.value_0);
					}
				}
				break;
				
			case ServerDefine.PRESENT_TWEET_LOGIN_BONUS:
				// 51:受け取ったタップ数
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(( GameDataManager.TotalInfo.friend_tap_money * 100 ) / TemplateData.value_0);
					}
				}
				break;
				
			}
			
			// Needed because the baseline case can go negative and counters past their target
			// exceed 100.
			if( ret < 0 ) {
				ret = 0;
			}
			if( ret > 100 ) {
				ret = 100;
			}
			return ret;
		}
		
		/// <summary>
		/// Remaining amount to the target for the same clear types, in that type's own units.
		/// Counts and money give target minus current. The sizeup bit gives 1 or 0. The decoration
		/// case gives the same 100-or-0 as GetProgress. Only the lower bound is clamped.
		/// </summary>
		public int Left() {
			if( TemplateData == null ) {
				return 0;
			}
			
			if( IsExecute() == false) {
				return 0;
			}
			
			int ret = 0;
			switch( (ServerDefine)TemplateData.clear_type ) {
				
			case ServerDefine.PLAYER_INVALID_ID:
				// 2:ショップ商品のリリース
				if( TemplateData.value_1 > 0 ) {
					MapObjectPutList.Item[] list_data = MapObjectPutList.GetItemsWithIdIncludeLvup( TemplateData.value_0 );
					int way_num = 0;
					foreach( var data in list_data ) {
						if( data.state == 1 ) {
							continue;
						}
						++ way_num;
					}
					// E.g. value_1 = 4 with one item not in state 1 leaves 3.
					ret = ( TemplateData.value_1 - way_num );
				}
				
				break;
				
			case ServerDefine.OBJECT_STATUS_BUILDING:
				// 3:ビルドの商品のグレードアップ
				MapObjectPutList.Item[] lv_data = MapObjectPutList.GetItemsWithIdIncludeLvup( TemplateData.value_0 );
				int lv_num = -1;
				foreach( var data in lv_data ) {
					int lv = ( data.templateId & 0xF);
					if( data.state != 1 ) {
						++ lv;
					}
					if( lv_num < lv ) {
						lv_num = lv;
					}
				}
				if( lv_num > 0 && TemplateData.value_1 > 0) {
					// E.g. value_1 = 5 and highest lv 4 leave 1.
					ret = ( TemplateData.value_1 - lv_num );
				}
				break;
				
			case ServerDefine.OBJECT_STATUS_SET:
				// 4:ショップ商品の設置数
				MapObjectPutList.Item[] put_data = MapObjectPutList.GetItemsWithIdIncludeLvup( TemplateData.value_0 );
				int state_num = -1;
				foreach( var data in put_data ) {
					if( data.state == 1 ) {
						continue;
					}
					if( (int)data.decorationId != TemplateData.value_1 ) {
						continue;
					}
					state_num = 100;
				}
				if( state_num > 0 ) {
					ret = state_num;
				}
				break;
				
			case ServerDefine.OBJECT_STATUS_GROW:
				// 5:プレゼント累計受け取り
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(TemplateData.value_0 - GameDataManager.TotalInfo.send_present_total_count);
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_2:
				// 11:マップのエリアUP
				if( GameDataManager.TownInfo != null ) {
					// Inverse of GetProgress: 0 once the bit is set, 1 while it is not.
					ret = ((GameDataManager.TownInfo.sizeup_flag & (1 << (TemplateData.value_0-1))) != 0)? 0: 1;
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_3:
				// 6:ゲームの起動（ログイン）
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(TemplateData.value_0 - GameDataManager.TotalInfo.login_count);
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_4:
				// 7:オープン時間後の収穫
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(TemplateData.value_0 - GameDataManager.TotalInfo.harvest_total_count);
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_5:
				// 12:友達登録
				if( SaveDataManager.SaveData.friendList != null ) {
					if( TemplateData.value_0 > 0 ) {
						int friend_num = SaveDataManager.SaveData.friendList.getFriendCount();
						if( GameDataManager.FriendList != null ) {
							friend_num += GameDataManager.FriendList.GetFriendCount();
						}
						// Same two-source friend total as GetProgress, subtracted from the target.
						ret = TemplateData.value_0 - friend_num;
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_6:
				// 13:キャラクターにプレゼント送信
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(TemplateData.value_0 - GameDataManager.TotalInfo.send_present_count);
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_7:
				// 8:収益の合計を受け取ったか
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(TemplateData.value_0 - GameDataManager.TotalInfo.receive_proceeds_money);
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_8:
				// 9:カブの合計を作ったか
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(TemplateData.value_0 - GameDataManager.TotalInfo.harvest_money);
					}
				}
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_9:
				// 14:キャラクターのタップ数
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(TemplateData.value_0 - GameDataManager.TotalInfo.character_tap_money);
					}
				}
				break;
			
			case ServerDefine.UNLOCK_TYPE_QUEST_CLEAR:
				// 19 キャラクターのタップ（好感度上昇含む)数
				if( TemplateData.value_1 > 0 ) {
					ret = TemplateData.value_1 - SaveDataManager.SaveData.charaList.GetTapCount( TemplateData.value_0 );
				}
				break;

			case ServerDefine.PRESENT_TWEET_LV:
				// 45:全キャラクターにタップ回数
				if( TemplateData.value_0 > 0 ) {
					ret = TemplateData.value_0 - SaveDataManager.SaveData.charaList.GetTapCountAll();
				}
				break;
				
			case ServerDefine.PRESENT_FEED_TIME:
				// 46:画像アップ回数
				if( TemplateData.value_0 > 0 ) {
					ret = TemplateData.value_0 - SaveDataManager.SaveData.pictureUploadCount;
				}
				break;
				
			case ServerDefine.PRESENT_FEED_LV:
				picture_book_info book_info = GameDataManager.PictureBookList.Get( TemplateData.value_0 );
				if( TemplateData.value_1 > 0 ) {
					// Unlike GetProgress this ignores the value_2 baseline. It subtracts the raw
					// item count from value_1, and returns the whole of value_1 when no
					// picture-book entry exists.
					ret = TemplateData.value_1;
					if( book_info != null ) {
						ret -= book_info.get_item_count;
					}
				}
				break;
				
			case ServerDefine.PRESENT_LINE_TIME:
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(TemplateData.value_0 - GameDataManager.TotalInfo.friend_tap_total_count);
					}
				}
				break;
				
			case ServerDefine.PRESENT_LINE_LV:
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(TemplateData.value_0 - GameDataManager.TotalInfo.friend_tap_total_money);
					}
				}
				break;
				
			case ServerDefine.PRESENT_REWARD:
				// 50:累計プレゼント受け取り数
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(TemplateData.value_0 - GameDataManager.TotalInfo.friend_tap_count);
					}
				}
				break;
				
			case ServerDefine.PRESENT_TWEET_LOGIN_BONUS:
				// 51:受け取ったタップ数
				if( GameDataManager.TotalInfo != null ) {
					if( TemplateData.value_0 > 0 ) {
						ret = (int)(TemplateData.value_0 - GameDataManager.TotalInfo.friend_tap_money);
					}
				}
				break;
			}
			
			// Counters past their target give negative values, shown as 0.
			if( ret < 0 ) {
				ret = 0;
			}
			return ret;
		}
		
		/// <summary>
		/// quest_id must be set before ResetTotalInfo, because that method finds the clear_type
		/// through TemplateData, which looks up quest_id.
		/// </summary>
		public void Init( int _quest_id )
		{
			quest_id = (uint)_quest_id;
			status = 1;
			ResetTotalInfo();
		}
		
		/// <summary>
		/// Status 2 makes IsExecute false, so GetProgress and Left return 0 from here on. The
		/// tracked counter is also zeroed.
		/// </summary>
		public void Close()
		{
			status = 2;
			ResetTotalInfo();
		}

		/// <summary>
		/// Zeroes only the resettable counter that GetProgress and Left read for the listed clear
		/// types, so those quests count from Init or Close. Other types, such as those reading
		/// *_total_* fields, are untouched. When TotalInfo is null it returns before the save-data
		/// cases too, so tap counts and pictureUploadCount are left as they are.
		/// </summary>
		public void ResetTotalInfo()
		{
			if( TemplateData == null ) {
				return;
			}
			
			if( GameDataManager.TotalInfo == null ) {
				return;
			}
			
			switch( (ServerDefine)TemplateData.clear_type ) {
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_6:
				// 13:キャラクターにプレゼント送信
				GameDataManager.TotalInfo.ResetSendPresentCount();
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_7:
				// 8:収益の合計を受け取ったか
				GameDataManager.TotalInfo.ResetReceiveProceedsMoney();
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_8:
				// 9:カブの合計を作ったか
				GameDataManager.TotalInfo.ResetHarvestMoney();
				break;
				
			case ServerDefine.UNLOCK_TYPE_PRETTY_9:
				// 14:キャラクターのタップ数
				GameDataManager.TotalInfo.ResetCharacterTapMoney();
				break;
			
			case ServerDefine.UNLOCK_TYPE_QUEST_CLEAR:
				// 19:キャラクターと信頼度を上げる度にタップ
				SaveDataManager.SaveData.charaList.ResetTapCount( TemplateData.value_0 );
				break;

			case ServerDefine.PRESENT_TWEET_LV:
				// 45:全キャラクターにタップ回数
				SaveDataManager.SaveData.charaList.ResetTapCountAll();
				break;
				
			case ServerDefine.PRESENT_FEED_TIME:
				// 46:画像アップ回数
				SaveDataManager.SaveData.pictureUploadCount = 0;
				break;
				
			case ServerDefine.PRESENT_REWARD:
				// 50:累計プレゼント受け取り数
				GameDataManager.TotalInfo.ResetFriendTapCount();
				break;
				
			case ServerDefine.PRESENT_TWEET_LOGIN_BONUS:
				// 51:受け取ったタップ数
				GameDataManager.TotalInfo.ResetFriendTapMoney();
				break;
			}
		}
	}
	
	/// <summary>
	/// Common reply header, five positional elements in field order.
	/// </summary>
	public class roc_result_code : IMsgPack
	{
		public int	ResultCode;
		public uint PlayerID;
		public uint TargetPlayerID;
		public int	NewSessionID;
		public int	ServerTime;	
				
		public roc_result_code()
		{
		}

		public void Parse( object[] obj )
		{
			ResultCode = 		Convert.ToInt32( obj[0] );
			PlayerID = 	Convert.ToUInt32( obj[1] );
			TargetPlayerID = 	Convert.ToUInt32( obj[2] );
			NewSessionID = 	  Convert.ToInt32( obj[3] );
			ServerTime = 	  Convert.ToInt32( obj[4] );	
		}
	}
	
	/// <summary>
	/// Two positional elements: class_code, then server_time.
	/// </summary>
	public class roc_server_time : IMsgPack
	{
		public int class_code;
		public int server_time;		
	
		public roc_server_time()
		{
		}
		
		public void Parse( object[] obj )
		{
			class_code = 	Convert.ToInt32( obj[0] );
			server_time = 	Convert.ToInt32( obj[1] );	
		}
		
	}
	
	/// <summary>
	/// Element 1 is expected to be a nested array whose entries MsgPackHelper.ParseArrayList parses
	/// into shop_info objects.
	/// </summary>
	public class roc_shop_list : IMsgPack
	{
		public int class_code;
		public shop_info[] roc_shop_info;		
	
		public roc_shop_list()
		{
		}

		public void Parse( object[] obj )
		{
			class_code = 	Convert.ToInt32( obj[0] );
			roc_shop_info = MsgPackHelper.ParseArrayList<shop_info>( obj[1] as object[] );
		}
		
	}
	
	/// <summary>
	/// Six positional elements read in field order.
	/// </summary>
	public class shop_info : IMsgPack
	{
		public uint item_template_id;
		public int item_index_x_y;
		public byte status;
        public short way_type;
		public int start_time;
		public int end_time;
		
		public shop_info()
		{
		}

		public void Parse( object[] obj )
		{
			item_template_id = 		Convert.ToUInt32( obj[0] );
			item_index_x_y = 		Convert.ToInt32( obj[1] );
			status = 				Convert.ToByte( obj[2] );
			way_type = 				Convert.ToInt16( obj[3] );
			start_time = 			Convert.ToInt32( obj[4] );	
			end_time = 				Convert.ToInt32( obj[5] );	
		}
	}
	
	/// <summary>
	/// Three positional elements: class_code, total_ticket, add_ticket.
	/// </summary>
	public class roc_ticket_info : IMsgPack
	{
		public int class_code;
		public uint total_ticket;
		public int add_ticket;
	
		public roc_ticket_info()
		{
		}

		public void Parse( object[] obj )
		{
			class_code = 	Convert.ToInt32( obj[0] );
			total_ticket = 	Convert.ToUInt32( obj[1] );
			add_ticket = 	Convert.ToInt32( obj[2] );	
		}
		
	}
	
	/// <summary>
	/// Holds class_code plus paired counters: each *_total_* field accumulates for good, while its
	/// partner without total is the one the Reset methods zero. Parse expects 39 elements, indices
	/// 0–38, in declaration order.
	/// </summary>
	public class roc_total_info : IMsgPack
	{
		public uint class_code;
		public uint login_total_count;
		public uint login_count;
		public uint harvest_total_count;
		public uint harvest_count;
		public uint harvest_total_money;
		public uint harvest_money;
		public uint dump_dead_total_count;
		public uint dump_dead_count;
		public uint buy_object_total_count;
		public uint buy_object_count;
		public uint move_object_total_count;
		public uint move_object_count;
		public uint receive_proceeds_total_count;
		public uint receive_proceeds_count;
		public uint receive_proceeds_total_money;
		public uint receive_proceeds_money;
		public uint send_present_total_count;
		public uint send_present_count;
		public uint character_tap_total_count;
		public uint character_tap_count;
		public uint character_tap_total_money;
		public uint character_tap_money;
		public uint friend_tap_total_count;
		public uint friend_tap_count;
		public uint friend_tap_total_money;
		public uint friend_tap_money;
		public uint invite_player_total_count;
		public uint invite_player_count;
		public uint tweet_time_total_count;
		public uint tweet_time_count;
		public uint feed_time_total_count;
		public uint feed_time_count;
		public uint line_time_total_count;
		public uint line_time_count;
		public uint reward_total_count;
		public uint reward_count;
		public uint reward_ticket_total_count;
		public uint reward_ticket_count;
		
	
		public roc_total_info()
		{
		}

		public void Parse( object[] obj )
		{
			class_code = Convert.ToUInt32( obj[0] );
			login_total_count = Convert.ToUInt32( obj[1] );
			login_count = Convert.ToUInt32( obj[2] );
			harvest_total_count = Convert.ToUInt32( obj[3] );
			harvest_count = Convert.ToUInt32( obj[4] );
			harvest_total_money = Convert.ToUInt32( obj[5] );
			harvest_money = Convert.ToUInt32( obj[6] );
			dump_dead_total_count = Convert.ToUInt32( obj[7] );
			dump_dead_count = Convert.ToUInt32( obj[8] );
			buy_object_total_count = Convert.ToUInt32( obj[9] );
			buy_object_count = Convert.ToUInt32( obj[10] );
			move_object_total_count = Convert.ToUInt32( obj[11] );
			move_object_count = Convert.ToUInt32( obj[12] );
			receive_proceeds_total_count = Convert.ToUInt32( obj[13] );
			receive_proceeds_count = Convert.ToUInt32( obj[14] );
			receive_proceeds_total_money = Convert.ToUInt32( obj[15] );
			receive_proceeds_money = Convert.ToUInt32( obj[16] );
			send_present_total_count = Convert.ToUInt32( obj[17] );
			send_present_count = Convert.ToUInt32( obj[18] );
			character_tap_total_count = Convert.ToUInt32( obj[19] );
			character_tap_count = Convert.ToUInt32( obj[20] );
			character_tap_total_money = Convert.ToUInt32( obj[21] );
			character_tap_money = Convert.ToUInt32( obj[22] );
			friend_tap_total_count = Convert.ToUInt32( obj[23] );
			friend_tap_count = Convert.ToUInt32( obj[24] );
			friend_tap_total_money = Convert.ToUInt32( obj[25] );
			friend_tap_money = Convert.ToUInt32( obj[26] );
			invite_player_total_count = Convert.ToUInt32( obj[27] );
			invite_player_count = Convert.ToUInt32( obj[28] );
			tweet_time_total_count = Convert.ToUInt32( obj[29] );
			tweet_time_count = Convert.ToUInt32( obj[30] );
			feed_time_total_count = Convert.ToUInt32( obj[31] );
			feed_time_count = Convert.ToUInt32( obj[32] );
			line_time_total_count = Convert.ToUInt32( obj[33] );
			line_time_count = Convert.ToUInt32( obj[34] );
            reward_total_count = Convert.ToUInt32(obj[35]);
            reward_count = Convert.ToUInt32(obj[36]);
            reward_ticket_total_count = Convert.ToUInt32( obj[37] );
            reward_ticket_count = Convert.ToUInt32( obj[38] );
		}
		
		/** 増加 */
		public void AddHarvestCount( int add )
		{
			// Each Add method raises both the total and the resettable counter by the same amount.
			// A negative add is cast to uint, which in an unchecked context wraps and so lowers
			// both.
			harvest_total_count += (uint)add;
			harvest_count += (uint)add;
		}
		/** リセット */
		public void ResetHarvestCount()
		{
			// Each Reset method zeroes only the resettable counter; the total is kept.
			harvest_count = 0;
		}
		
		/** 増加 */
		public void AddHarvestMoney( int add )
		{
			harvest_total_money += (uint)add;
			harvest_money += (uint)add;
		}
		/** リセット */
		public void ResetHarvestMoney()
		{
			// Called by quest_info.ResetTotalInfo for the UNLOCK_TYPE_PRETTY_8 clear type, whose
			// progress reads harvest_money.
			harvest_money = 0;
		}
		
		/** 増加 */
		public void AddDumpDeadCount( int add )
		{
			dump_dead_total_count += (uint)add;
			dump_dead_count += (uint)add;
		}
		/** リセット */
		public void ResetDumpDeadCount()
		{
			dump_dead_count = 0;
		}
		
		/** 増加 */
		public void AddBuyObjectCount( int add )
		{
			buy_object_total_count += (uint)add;
			buy_object_count += (uint)add;
		}
		/** リセット */
		public void ResetBuyObjectCount()
		{
			buy_object_count = 0;
		}
		
		/** 増加 */
		public void AddMoveObjectCount( int add )
		{
			move_object_total_count += (uint)add;
			move_object_count += (uint)add;
		}
		/** リセット */
		public void ResetMoveObjectCount()
		{
			move_object_count = 0;
		}
		
		/** 増加 */
		public void AddReceiveProceedsCount( int add )
		{
			receive_proceeds_total_count += (uint)add;
			receive_proceeds_count += (uint)add;
		}
		/** リセット */
		public void ResetReceiveProceedsCount()
		{
			receive_proceeds_count = 0;
		}
		
		/** 増加 */
		public void AddReceiveProceedsMoney( int add )
		{
			receive_proceeds_total_money += (uint)add;
			receive_proceeds_money += (uint)add;
		}
		/** リセット */
		public void ResetReceiveProceedsMoney()
		{
			// Called by quest_info.ResetTotalInfo for UNLOCK_TYPE_PRETTY_7, whose progress reads
			// receive_proceeds_money.
			receive_proceeds_money = 0;
		}
		
		/** 増加 */
		public void AddSendPresentCount( int add )
		{
			send_present_total_count += (uint)add;
			send_present_count += (uint)add;
		}
		/** リセット */
		public void ResetSendPresentCount()
		{
			// Called by quest_info.ResetTotalInfo for UNLOCK_TYPE_PRETTY_6, whose progress reads
			// send_present_count.
			send_present_count = 0;
		}
		
		/** 増加 */
		public void AddCharacterTapCount( int add )
		{
			character_tap_total_count += (uint)add;
			character_tap_count += (uint)add;
		}
		/** リセット */
		public void ResetCharacterTapCount()
		{
			character_tap_count = 0;
		}
		
		/** 増加 */
		public void AddCharacterTapMoney( int add )
		{
			character_tap_total_money += (uint)add;
			character_tap_money += (uint)add;
		}
		/** リセット */
		public void ResetCharacterTapMoney()
		{
			// Called by quest_info.ResetTotalInfo for UNLOCK_TYPE_PRETTY_9, whose progress reads
			// character_tap_money.
			character_tap_money = 0;
		}
		
		/** 増加 */
		public void AddFriendTapCount( int add )
		{
			friend_tap_total_count += (uint)add;
			friend_tap_count += (uint)add;
		}
		/** リセット */
		public void ResetFriendTapCount()
		{
			// Called by quest_info.ResetTotalInfo for PRESENT_REWARD, whose progress reads
			// friend_tap_count.
			friend_tap_count = 0;
		}
		
		/** 増加 */
		public void AddFriendTapMoney( int add )
		{
			friend_tap_total_money += (uint)add;
			friend_tap_money += (uint)add;
		}
		/** リセット */
		public void ResetFriendTapMoney()
		{
			// Called by quest_info.ResetTotalInfo for PRESENT_TWEET_LOGIN_BONUS, whose progress
			// reads friend_tap_money.
			friend_tap_money = 0;
		}
	}
}
