using System;
using System.Text;

namespace Talrora.Net
{
	/// <summary>
	/// プレイヤー情報
	/// </summary>
	public class roc_player_info : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>プレイヤーID</summary>
		public uint player_id;
		/// <summary>プレイヤー名</summary>
		public string player_name;
		/// <summary>里レベル</summary>
		public short town_level;
		/// <summary>コイン</summary>
		public uint money;
		/// <summary>チケット</summary>
		public uint total_ticket;
		/// <summary>チケットのかけら</summary>
		public uint ticket_piece;
		/// <summary>今日ツイートしたか</summary>
		public byte is_tweet_today;
		/// <summary>今日フィードしたか</summary>
		public byte is_feed_today;
		/// <summary>今日LINEしたか</summary>
		public byte is_line_today;
		/// <summary>最後にフレンドをタップした時間</summary>
		public int last_friend_tap_time;
		/// <summary>リワード広告有効</summary>
		public uint reward_flag;
		/// <summary>レビュー済み(iOS)</summary>
		public byte is_review_ios;
		/// <summary>レビュー済み(Android)</summary>
		public byte is_review_android;

		public roc_player_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = player_id, obj[2] = player_name, obj[3] = town_level, obj[4] = money, obj[5] = total_ticket, obj[6] = ticket_piece, obj[7] = is_tweet_today, obj[8] = is_feed_today, obj[9] = is_line_today, obj[10] = last_friend_tap_time, obj[11] = reward_flag, obj[12] = is_review_ios, obj[13] = is_review_android
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			player_id = Convert.ToUInt32(obj[1]);
			player_name = Encoding.UTF8.GetString((byte[])obj[2]);
			town_level = Convert.ToInt16(obj[3]);
			money = Convert.ToUInt32(obj[4]);
			total_ticket = Convert.ToUInt32(obj[5]);
			ticket_piece = Convert.ToUInt32(obj[6]);
			is_tweet_today = Convert.ToByte(obj[7]);
			is_feed_today = Convert.ToByte(obj[8]);
			is_line_today = Convert.ToByte(obj[9]);
			last_friend_tap_time = Convert.ToInt32(obj[10]);
			reward_flag = Convert.ToUInt32(obj[11]);
			is_review_ios = Convert.ToByte(obj[12]);
			is_review_android = Convert.ToByte(obj[13]);
		}
	}
}
