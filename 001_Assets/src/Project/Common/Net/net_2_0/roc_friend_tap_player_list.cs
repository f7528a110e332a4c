/*
 * Parses a server message into a class code and an array of tap-player entries, then searches that
 * array. Both lookups read the parsed array, so Parse must run before them.
 */
using Talrora.Net;
using System;

namespace Talrora.Net
{
	/// <summary>
	/// フレンドタッププレイヤーリスト
	/// </summary>
	public class roc_friend_tap_player_list : IMsgPack
	{
		/// <summary>
		/// 通信用クラスコード
		/// </summary>
		public int class_code;
		/// <summary>
		/// フレンドタッププレイヤー情報リスト
		/// </summary>
		public friend_tap_player_info[] roc_friend_tap_player_info;

		/// <summary>
		/// フレンドタッププレイヤーリスト
		/// </summary>
		public roc_friend_tap_player_list()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			this.roc_friend_tap_player_info = MsgPackHelper.ParseArrayList<friend_tap_player_info>((object[])obj[1]);
		}

		/// <summary>
		/// プレイヤーIDから受け取り情報を取得する
		/// </summary>
		/// <param name="player_id"></param>
		public friend_tap_player_info GetFromPlayerId( uint player_id )
		{
			// Returns the first entry whose player ID matches, or null when none does.
			foreach( var info in this.roc_friend_tap_player_info )
			{
				if( info.target_player_id == player_id )
				{
					return info ;
				}
			}

			return null ;
		}

		// 最後にタップした時間を取得
		public int GetLastSendTime()
		{
			// Starting at 0 means an empty list, or only negative times, yields 0; send times 120,
			// 450, 300 give 450.
			int time = 0;
			foreach( var info in this.roc_friend_tap_player_info )
			{
				if (time < info.send_time)
				{
					time = info.send_time;
				}
			}
			return time;
		}
	}

}
