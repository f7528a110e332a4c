using System;

namespace Talrora.Net
{
	/// <summary>
	/// ログインボーナス情報
	/// </summary>
	public class roc_login_bonus_info : IMsgPack
	{
		/// <summary>
		/// 通信用クラスコード
		/// </summary>
		public int class_code;
		/// <summary>
		/// ログインボーナスID
		/// </summary>
		public int bonus_id;
		/// <summary>
		/// ログインボーナスカウント
		/// </summary>
		public int count;
		/// <summary>
		/// 取得時間
		/// </summary>
		public int get_time;
		/// <summary>
		/// 前回Tweetした時のカウント
		/// </summary>
		public int last_tweet_count;
		/// <summary>
		/// 前回Feedした時のカウント
		/// </summary>
		public int last_feed_count;
		/// <summary>
		/// 前回Lineした時のカウント
		/// </summary>
		public int last_line_count;
		/// <summary>
		/// ログインボーナスフラグ
		/// </summary>
		public int login_bonus_flag;

		/// <summary>
		/// ログインボーナス情報
		/// </summary>
		public roc_login_bonus_info()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			// Eight int elements are read by position. The three last_*_count fields each hold the
			// count at the previous share, so they are meant to be read against count.
			class_code = Convert.ToInt32(obj[0]);
			bonus_id = Convert.ToInt32(obj[1]);
			count = Convert.ToInt32(obj[2]);
			get_time = Convert.ToInt32(obj[3]);
			last_tweet_count = Convert.ToInt32(obj[4]);
			last_feed_count = Convert.ToInt32(obj[5]);
			last_line_count = Convert.ToInt32(obj[6]);
			login_bonus_flag = Convert.ToInt32(obj[7]);
		}
	}

}
