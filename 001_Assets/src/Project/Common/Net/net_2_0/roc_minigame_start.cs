using System;

namespace Talrora.Net
{
	/// <summary>
	/// ミニゲーム開始
	/// </summary>
	public class roc_minigame_start : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>ミニゲームID</summary>
		public uint minigame_id;
		/// <summary>初めてのプレイ(1)</summary>
		public byte first_flag;

		public roc_minigame_start()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = minigame_id, obj[2] = first_flag
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			minigame_id = Convert.ToUInt32(obj[1]);
			first_flag = Convert.ToByte(obj[2]);
		}
	}
}
