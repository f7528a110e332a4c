using System;
using System.Text;

namespace Talrora.Net
{
	/// <summary>
	/// プレゼント情報
	/// </summary>
	public class present_info : IMsgPack
	{
		/// <summary>プレゼントの番号</summary>
		public int item_index;
		/// <summary>種類(ServerDefine.PresentType)</summary>
		public uint type;
		/// <summary>送り主のプレイヤーID</summary>
		public uint target_player_id;
		/// <summary>送り主の名前</summary>
		public string target_name;
		/// <summary>コイン</summary>
		public uint get_money;
		/// <summary>チケット</summary>
		public uint get_ticket;
		/// <summary>経験値</summary>
		public uint get_exp;
		/// <summary>チケットのかけら</summary>
		public uint get_ticket_piece;
		/// <summary>アイテムID</summary>
		public uint get_item_template_id;
		/// <summary>アイテム数</summary>
		public short get_item_count;
		/// <summary>コメントID</summary>
		public uint comment_id;
		/// <summary>受け取った時間</summary>
		public int get_time;

		public present_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = item_index, obj[1] = type, obj[2] = target_player_id, obj[3] = target_name, obj[4] = get_money, obj[5] = get_ticket, obj[6] = get_exp, obj[7] = get_ticket_piece, obj[8] = get_item_template_id, obj[9] = get_item_count, obj[10] = comment_id, obj[11] = get_time
		/// </summary>
		public void Parse(object[] obj)
		{
			item_index = Convert.ToInt32(obj[0]);
			type = Convert.ToUInt32(obj[1]);
			target_player_id = Convert.ToUInt32(obj[2]);
			target_name = Encoding.UTF8.GetString((byte[])obj[3]);
			get_money = Convert.ToUInt32(obj[4]);
			get_ticket = Convert.ToUInt32(obj[5]);
			get_exp = Convert.ToUInt32(obj[6]);
			get_ticket_piece = Convert.ToUInt32(obj[7]);
			get_item_template_id = Convert.ToUInt32(obj[8]);
			get_item_count = Convert.ToInt16(obj[9]);
			comment_id = Convert.ToUInt32(obj[10]);
			get_time = Convert.ToInt32(obj[11]);
		}
	}
}
