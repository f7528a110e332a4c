using System;
using System.Text;

namespace Talrora.Net
{
	/// <summary>
	/// プレゼントを送れるプレイヤー情報
	/// </summary>
	public class present_player_info : IMsgPack
	{
		/// <summary>プレイヤーID</summary>
		public uint player_id;
		/// <summary>プレイヤー名</summary>
		public string player_name;
		/// <summary>里レベル</summary>
		public short town_level;
		/// <summary>今日プレゼントを送ったか</summary>
		public byte is_send_present;

		public present_player_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = player_id, obj[1] = player_name, obj[2] = town_level, obj[3] = is_send_present
		/// </summary>
		public void Parse(object[] obj)
		{
			player_id = Convert.ToUInt32(obj[0]);
			player_name = Encoding.UTF8.GetString((byte[])obj[1]);
			town_level = Convert.ToInt16(obj[2]);
			is_send_present = Convert.ToByte(obj[3]);
		}
	}
}
