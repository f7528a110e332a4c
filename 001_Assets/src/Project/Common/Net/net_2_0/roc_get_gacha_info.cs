using System;

namespace Talrora.Net
{
	/// <summary>
	/// ガチャ獲得情報
	/// </summary>
	public class roc_get_gacha_info : IMsgPack
	{
		/// <summary>
		/// 通信用クラスコード
		/// </summary>
		public uint class_code;
		/// <summary>
		/// ガチャID
		/// </summary>
		public uint gacha_id;
		/// <summary>
		/// インデックス
		/// </summary>
		public short get_index;
		/// <summary>
		/// 貰ったチケット数 
		/// </summary>
		public int get_ticket;
		/// <summary>
		/// 貰った里資金数
		/// </summary>
		public int get_money;
		/// <summary>
		/// 貰った隊長の経験値
		/// </summary>
		public int get_exp;
		/// <summary>
		/// 貰ったチケットのかけら
		/// </summary>
		public int get_ticket_piece;
		/// <summary>
		/// 貰ったアイテムのテンプレートID
		/// </summary>
		public int get_item;
		/// <summary>
		/// 貰ったアイテムの数
		/// </summary>
		public int get_item_count;

		/// <summary>
		/// ガチャ獲得情報
		/// </summary>
		public roc_get_gacha_info()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			// Nine elements are read by position. class_code is uint here, while most other roc_
			// classes read it as int, so a negative code throws. get_item is a template ID and
			// get_item_count is its quantity.
			class_code = Convert.ToUInt32(obj[0]);
			gacha_id = Convert.ToUInt32(obj[1]);
			get_index = Convert.ToInt16(obj[2]);
			get_ticket = Convert.ToInt32(obj[3]);
			get_money = Convert.ToInt32(obj[4]);
			get_exp = Convert.ToInt32(obj[5]);
			get_ticket_piece = Convert.ToInt32(obj[6]);
			get_item = Convert.ToInt32(obj[7]);
			get_item_count = Convert.ToInt32(obj[8]);
		}
	}

}
