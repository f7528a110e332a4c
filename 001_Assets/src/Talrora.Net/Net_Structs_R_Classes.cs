/*
 * Message types here fill their fields from a positional object array, one element per field in a
 * fixed order, and a static helper turns a numeric server class code into an empty instance of the
 * matching type. The expected sequence is: convert an int to the enum with
 * ServerClassCodeHelper.Parse, get a new object from CreateInstance, then call its Parse with the
 * decoded array. Each Parse reads elements by fixed index, so the array layout and these indexes
 * must stay in step.
 */
using System;
using UnityEngine;

namespace Talrora.Net
{
	public class roc_town_info : IMsgPack
	{
		public int class_code;

		public uint can_sizeup_flag;

		public short level;

		public uint sizeup_flag;

		public uint experience;

		public uint base_exp;

		public uint next_exp;

		public short pretty_boost_value;

		public int pretty_boost_end_time;

		public short now_sizeup_pos;

		public int sizeup_start_time;

		public int sizeup_end_time;

		public roc_town_info()
		{
		}

		/// <summary>
		/// Reads indexes 0 through 11 in order, so the array needs at least 12 elements or an
		/// IndexOutOfRangeException is thrown. Each Convert call throws OverflowException when a
		/// number does not fit the field type, for example 40000 into a short field.
		/// </summary>
		public void Parse(object[] obj)
		{
			this.class_code = Convert.ToInt32(obj[0]);
			this.can_sizeup_flag = Convert.ToUInt32(obj[1]);
			this.level = Convert.ToInt16(obj[2]);
			this.sizeup_flag = Convert.ToUInt32(obj[3]);
			this.experience = Convert.ToUInt32(obj[4]);
			this.base_exp = Convert.ToUInt32(obj[5]);
			this.next_exp = Convert.ToUInt32(obj[6]);
			this.pretty_boost_value = Convert.ToInt16(obj[7]);
			this.pretty_boost_end_time = Convert.ToInt32(obj[8]);
			this.now_sizeup_pos = Convert.ToInt16(obj[9]);
			this.sizeup_start_time = Convert.ToInt32(obj[10]);
			this.sizeup_end_time = Convert.ToInt32(obj[11]);
		}
	}

	public class roc_tw_fb_player_list : IMsgPack
	{
		public int class_code;

		public tw_fb_player_info[] roc_tw_fb_player_info;

		public roc_tw_fb_player_list()
		{
		}

		public void Parse(object[] obj)
		{
			this.class_code = Convert.ToInt32(obj[0]);
			// A nested list arrives as its own object array; the "as" cast yields null instead of
			// throwing when element 1 has some other type.
			this.roc_tw_fb_player_info = MsgPackHelper.ParseArrayList<tw_fb_player_info>(obj[1] as object[]);
		}
	}

	public class tw_fb_player_info : IMsgPack
	{
		public uint player_id;

		public string account_id;

		public tw_fb_player_info()
		{
		}

		public void Parse(object[] obj)
		{
			this.player_id = Convert.ToUInt32(obj[0]);
			// Strings arrive as raw byte arrays and are decoded here as UTF-8. If element 1 is not
			// a byte array, the cast gives null and GetString throws ArgumentNullException.
			this.account_id = System.Text.Encoding.UTF8.GetString(obj[1] as byte[]);
		}
	}

	public class roc_tweet_info : IMsgPack
	{
		public int class_code;

		public int language_id;

		public string text;

		public roc_tweet_info()
		{
		}

		public void Parse(object[] obj)
		{
			this.class_code = Convert.ToInt32(obj[0]);
			this.language_id = Convert.ToInt32(obj[1]);
			// The text is decoded the same way as account_id: element 2 must be a byte array or
			// GetString throws.
			this.text = System.Text.Encoding.UTF8.GetString(obj[2] as byte[]);
		}
	}

	public class roc_update_flag_info : IMsgPack
	{
		public uint class_code;

		public uint present_flag;

		public uint friend_flag;

		public roc_update_flag_info()
		{
		}

		public void Parse(object[] obj)
		{
			// This class_code is read as unsigned, unlike the int class_code in the other types,
			// so a negative value here raises OverflowException instead of being stored.
			this.class_code = Convert.ToUInt32(obj[0]);
			this.present_flag = Convert.ToUInt32(obj[1]);
			this.friend_flag = Convert.ToUInt32(obj[2]);
		}
	}

	public static class ServerClassCodeHelper
	{
		/// <summary>
		/// An extension method, so it can be called as code.CreateInstance(). It returns a new,
		/// unfilled object that still needs its Parse call.
		/// </summary>
		public static IMsgPack CreateInstance(this ServerClassCode code)
		{
			switch (code)
			{
			case ServerClassCode.roc_player_info:
				return new roc_player_info();
			case ServerClassCode.roc_town_info:
				return new roc_town_info();
			case ServerClassCode.roc_object_list:
				return new roc_object_list();
			case ServerClassCode.roc_planter_list:
				return new roc_planter_list();
			case ServerClassCode.roc_shop_list:
				return new roc_shop_list();
			case ServerClassCode.roc_puzzle_list:
				return new roc_puzzle_list();
			case ServerClassCode.roc_house_list:
				return new roc_house_list();
			case ServerClassCode.roc_present_list:
				return new roc_present_list();
			case ServerClassCode.roc_friend_player_info:
				return new roc_friend_player_info();
			case ServerClassCode.roc_decoration_list:
				return new roc_decoration_list();
			case ServerClassCode.roc_maintenance_info:
				return new roc_maintenance_info();
			case ServerClassCode.roc_login_player:
				return new roc_login_player();
			case ServerClassCode.roc_ticket_info:
				return new roc_ticket_info();
			case ServerClassCode.roc_apple_shop_list:
				return new roc_apple_shop_list();
			case ServerClassCode.roc_payment_ios_start:
				return new roc_payment_ios_start();
			case ServerClassCode.roc_loginbonus_list:
				return new roc_loginbonus_list();
			case ServerClassCode.roc_ios_receipt_info:
				return new roc_ios_receipt_info();
			case ServerClassCode.roc_server_time:
				return new roc_server_time();
			case ServerClassCode.roc_quest_list:
				return new roc_quest_list();
			case ServerClassCode.roc_total_info:
				return new roc_total_info();
			case ServerClassCode.roc_picture_book_list:
				return new roc_picture_book_list();
			case ServerClassCode.roc_tw_fb_player_list:
				return new roc_tw_fb_player_list();
			case ServerClassCode.roc_player_list:
				return new roc_player_list();
			case ServerClassCode.roc_present_player_list:
				return new roc_present_player_list();
			case ServerClassCode.roc_friend_tap_player_list:
				return new roc_friend_tap_player_list();
			case ServerClassCode.roc_invite_info:
				return new roc_invite_info();
			case ServerClassCode.roc_back_object_list:
				return new roc_back_object_list();
			case ServerClassCode.roc_gacha_list:
				return new roc_gacha_list();
			case ServerClassCode.roc_gacha_play_list:
				return new roc_gacha_play_list();
			case ServerClassCode.roc_get_gacha_info:
				return new roc_get_gacha_info();
			case ServerClassCode.roc_android_shop_list:
				return new roc_android_shop_list();
			case ServerClassCode.roc_tweet_info:
				return new roc_tweet_info();
			case ServerClassCode.roc_payment_android_start:
				return new roc_payment_android_start();
			case ServerClassCode.roc_friend_list:
				return new roc_friend_list();
			case ServerClassCode.roc_login_bonus_info:
				return new roc_login_bonus_info();
			case ServerClassCode.roc_play_log_list:
				return new roc_play_log_list();
			case ServerClassCode.roc_maintenance_flag:
				return new roc_maintenance_flag();
			case ServerClassCode.roc_update_flag_info:
				return new roc_update_flag_info();
			case ServerClassCode.roc_friend_action_list:
				return new roc_friend_action_list();
			case ServerClassCode.roc_minigame_list:
				return new roc_minigame_list();
			case ServerClassCode.roc_minigame_item_list:
				return new roc_minigame_item_list();
			case ServerClassCode.roc_minigame_start:
				return new roc_minigame_start();
			case ServerClassCode.roc_minigame_end:
				return new roc_minigame_end();
			// Codes with no case here are logged and give null, so the result must be checked
			// before Parse is called on it.
			default:
				Debug.LogError("[ServerClassCodeHelper] CreateInstance ERROR!!");
				return null;
			}
		}

		/// <summary>
		/// Enum.Parse accepts any numeric string, even one that is not a named member. For example,
		/// 999 becomes (ServerClassCode)999 without an error, and CreateInstance then falls to its
		/// default case and returns null.
		/// </summary>
		public static ServerClassCode Parse(int code)
		{
			return (ServerClassCode)((int)Enum.Parse(typeof(ServerClassCode), code.ToString()));
		}
	}
}
