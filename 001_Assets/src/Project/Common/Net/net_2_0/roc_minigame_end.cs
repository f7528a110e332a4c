using System;

namespace Talrora.Net
{
	/// <summary>
	/// ミニゲーム終了
	/// </summary>
	public class roc_minigame_end : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>ミニゲームID</summary>
		public uint minigame_id;
		/// <summary>おたね(成長)の数</summary>
		public uint grow_count;
		/// <summary>経験値</summary>
		public uint get_exp;
		/// <summary>コイン</summary>
		public uint get_money;
		/// <summary>チケット</summary>
		public uint get_ticket;
		/// <summary>チケットのかけら</summary>
		public uint get_ticket_piece;
		/// <summary>アイテムID</summary>
		public uint get_item;
		/// <summary>アイテム数</summary>
		public int get_item_count;
		/// <summary>報酬の残りプレイ数</summary>
		public int rest_count;

		public roc_minigame_end()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = minigame_id, obj[2] = grow_count, obj[3] = get_exp, obj[4] = get_money, obj[5] = get_ticket, obj[6] = get_ticket_piece, obj[7] = get_item, obj[8] = get_item_count, obj[9] = rest_count
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			minigame_id = Convert.ToUInt32(obj[1]);
			grow_count = Convert.ToUInt32(obj[2]);
			get_exp = Convert.ToUInt32(obj[3]);
			get_money = Convert.ToUInt32(obj[4]);
			get_ticket = Convert.ToUInt32(obj[5]);
			get_ticket_piece = Convert.ToUInt32(obj[6]);
			get_item = Convert.ToUInt32(obj[7]);
			get_item_count = Convert.ToInt32(obj[8]);
			rest_count = Convert.ToInt32(obj[9]);
		}
	}
}
