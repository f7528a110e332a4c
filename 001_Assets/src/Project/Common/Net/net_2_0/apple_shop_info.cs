using System;
using System.Text;

namespace Talrora.Net
{
	/// <summary>
	/// ストア商品情報
	/// </summary>
	public class apple_shop_info : IMsgPack
	{
		/// <summary>テンプレートのアイテムID</summary>
		public uint item_template_id;
		/// <summary>ストアのプロダクトID</summary>
		public string apple_id;
		/// <summary>チケット数</summary>
		public uint ticket;
		/// <summary>セール中か</summary>
		public byte sale_flag;
		/// <summary>新着か</summary>
		public byte new_arrived;
		/// <summary>表示フラグ</summary>
		public int draw_flag;
		/// <summary>販売開始時間</summary>
		public int start_time;
		/// <summary>販売終了時間(0:なし)</summary>
		public int end_time;

		public apple_shop_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = item_template_id, obj[1] = apple_id, obj[2] = ticket, obj[3] = sale_flag, obj[4] = new_arrived, obj[5] = draw_flag, obj[6] = start_time, obj[7] = end_time
		/// </summary>
		public void Parse(object[] obj)
		{
			item_template_id = Convert.ToUInt32(obj[0]);
			apple_id = Encoding.UTF8.GetString((byte[])obj[1]);
			ticket = Convert.ToUInt32(obj[2]);
			sale_flag = Convert.ToByte(obj[3]);
			new_arrived = Convert.ToByte(obj[4]);
			draw_flag = Convert.ToInt32(obj[5]);
			start_time = Convert.ToInt32(obj[6]);
			end_time = Convert.ToInt32(obj[7]);
		}
	}
}
