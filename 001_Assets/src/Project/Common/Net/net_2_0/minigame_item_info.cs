using System;

namespace Talrora.Net
{
	/// <summary>
	/// ミニゲームのアイテム情報
	/// </summary>
	public class minigame_item_info : IMsgPack
	{
		/// <summary>ミニゲームID</summary>
		public uint minigame_id;
		/// <summary>アイテムID</summary>
		public uint item_template_id;
		/// <summary>個数</summary>
		public int count;

		public minigame_item_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = minigame_id, obj[1] = item_template_id, obj[2] = count
		/// </summary>
		public void Parse(object[] obj)
		{
			minigame_id = Convert.ToUInt32(obj[0]);
			item_template_id = Convert.ToUInt32(obj[1]);
			count = Convert.ToInt32(obj[2]);
		}
	}
}
