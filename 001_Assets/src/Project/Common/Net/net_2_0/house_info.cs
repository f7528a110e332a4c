using System;

namespace Talrora.Net
{
	/// <summary>
	/// 家具情報
	/// </summary>
	public class house_info : IMsgPack
	{
		/// <summary>
		/// テンプレートのアイテムID
		/// </summary>
		public uint item_template_id;
		/// <summary>
		/// 配置位置(X,Y)
		/// </summary>
		public int item_index_x_y;
		/// <summary>
		/// ステータス
		/// </summary>
		public byte status;
		/// <summary>
		/// 方向
		/// </summary>
		public short way_type;
		/// <summary>
		/// 装飾ID
		/// </summary>
		public uint decoration_id;

		/// <summary>
		/// 家具情報
		/// </summary>
		public house_info()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			// Five elements are read by position. X and Y arrive packed in one int and are stored
			// as sent. Any value outside a field's range throws OverflowException.
			item_template_id = Convert.ToUInt32(obj[0]);
			item_index_x_y = Convert.ToInt32(obj[1]);
			status = Convert.ToByte(obj[2]);
			way_type = Convert.ToInt16(obj[3]);
			decoration_id = Convert.ToUInt32(obj[4]);
		}
	}

}
