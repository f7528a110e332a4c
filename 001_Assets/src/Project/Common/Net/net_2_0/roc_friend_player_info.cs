using System;
using System.Text;

namespace Talrora.Net
{
	/// <summary>
	/// フレンドプレイヤー情報
	/// </summary>
	public class roc_friend_player_info : IMsgPack
	{
		/// <summary>
		/// 通信用クラスコード
		/// </summary>
		public int class_code;
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public uint player_id;
		/// <summary>
		/// プレイヤー名
		/// </summary>
		public string player_name;
		/// <summary>
		/// 現在の街レベル
		/// </summary>
		public short town_level;
		/// <summary>
		/// アイコンID
		/// </summary>
		public uint icon_id;
		/// <summary>
		/// タップしたか
		/// </summary>
		public byte is_tap;
		/// <summary>
		/// プレゼントを送ったか
		/// </summary>
		public byte is_send_present;
		/// <summary>
		/// フレンドかどうか
		/// </summary>
		public byte friend_status;

		/// <summary>
		/// フレンドプレイヤー情報
		/// </summary>
		public roc_friend_player_info()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			// Unlike friend_info, index 0 is class_code, so player fields start at index 1.
			// Element 2 must be a byte[] decoded as UTF-8. Each flag must fit a byte.
			class_code = Convert.ToInt32(obj[0]);
			player_id = Convert.ToUInt32(obj[1]);
			player_name = Encoding.UTF8.GetString((byte[])obj[2]);
			town_level = Convert.ToInt16(obj[3]);
			icon_id = Convert.ToUInt32(obj[4]);
			is_tap = Convert.ToByte(obj[5]);
			is_send_present = Convert.ToByte(obj[6]);
			friend_status = Convert.ToByte(obj[7]);
		}
	}

}
