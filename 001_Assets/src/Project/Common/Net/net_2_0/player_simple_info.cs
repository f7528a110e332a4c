using System;
using System.Text;

namespace Talrora.Net
{
	/// <summary>
	/// プレイヤーの簡易情報
	/// </summary>
	public class player_simple_info : IMsgPack
	{
		/// <summary>プレイヤーID</summary>
		public uint player_id;
		/// <summary>プレイヤー名</summary>
		public string player_name;
		/// <summary>里レベル</summary>
		public short town_level;

		public player_simple_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = player_id, obj[1] = player_name, obj[2] = town_level
		/// </summary>
		public void Parse(object[] obj)
		{
			player_id = Convert.ToUInt32(obj[0]);
			player_name = Encoding.UTF8.GetString((byte[])obj[1]);
			town_level = Convert.ToInt16(obj[2]);
		}
	}
}
