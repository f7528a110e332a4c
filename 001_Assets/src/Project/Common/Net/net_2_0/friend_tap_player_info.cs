using System;
using System.Text;

namespace Talrora.Net
{
	/// <summary>
	/// フレンドタッププレイヤー情報
	/// </summary>
	public class friend_tap_player_info : IMsgPack
	{
		/// <summary>
		/// 対象のプレイヤーID
		/// </summary>
		public uint target_player_id;
		/// <summary>
		/// 対象のプレイヤー名
		/// </summary>
		public string target_name;
		/// <summary>
		/// 貰ったチケットのかけら
		/// </summary>
		public uint get_ticket_piece;
		/// <summary>
		/// 贈った時間
		/// </summary>
		public int send_time;

		/// <summary>
		/// タップ可能か？
		/// </summary>
		/// <returns></returns>
		public bool IsCanTapNow()
		{
			// This reads no fields, so every call returns false.
			return false;
		}
		/// <summary>
		/// フレンドタッププレイヤー情報
		/// </summary>
		public friend_tap_player_info()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			// Fields are read by position in the sender's order. Element 1 must be raw UTF-8
			// bytes, and a negative value in element 0 or 2 throws OverflowException.
			target_player_id = Convert.ToUInt32(obj[0]);
			target_name = Encoding.UTF8.GetString((byte[])obj[1]);
			get_ticket_piece = Convert.ToUInt32(obj[2]);
			send_time = Convert.ToInt32(obj[3]);
		}
	}

}
