using System;

namespace Talrora.Net
{
	/// <summary>
	/// ミニゲームのアイテムリスト
	/// </summary>
	public class roc_minigame_item_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>アイテム情報リスト</summary>
		public minigame_item_info[] roc_minigame_item_info;

		public roc_minigame_item_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_minigame_item_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_minigame_item_info = MsgPackHelper.ParseArrayList<minigame_item_info>((object[])obj[1]);
		}
	}
}
