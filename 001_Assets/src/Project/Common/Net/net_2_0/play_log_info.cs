using System;
using System.Text;

namespace Talrora.Net
{
	/// <summary>
	/// 行動履歴
	/// </summary>
	public class play_log_info : IMsgPack
	{
		/// <summary>行動したプレイヤーID</summary>
		public uint player_id;
		/// <summary>行動したプレイヤー名</summary>
		public string player_name;
		/// <summary>対象のプレイヤーID</summary>
		public uint target_player_id;
		/// <summary>種類</summary>
		public int type;
		/// <summary>アイテムID</summary>
		public uint item_template_id;
		/// <summary>値</summary>
		public int value;
		/// <summary>時間</summary>
		public int time;

		public play_log_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = player_id, obj[1] = player_name, obj[2] = target_player_id, obj[3] = type, obj[4] = item_template_id, obj[5] = value, obj[6] = time
		/// </summary>
		public void Parse(object[] obj)
		{
			player_id = Convert.ToUInt32(obj[0]);
			player_name = Encoding.UTF8.GetString((byte[])obj[1]);
			target_player_id = Convert.ToUInt32(obj[2]);
			type = Convert.ToInt32(obj[3]);
			item_template_id = Convert.ToUInt32(obj[4]);
			value = Convert.ToInt32(obj[5]);
			time = Convert.ToInt32(obj[6]);
		}
	}
}
