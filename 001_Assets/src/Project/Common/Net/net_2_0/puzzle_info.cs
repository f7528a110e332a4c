using System;

namespace Talrora.Net
{
	/// <summary>
	/// パズル(床)情報
	/// </summary>
	public class puzzle_info : IMsgPack
	{
		/// <summary>テンプレートのアイテムID</summary>
		public uint item_template_id;
		/// <summary>配置位置(ワールド<<24 | X<<12 | Y)</summary>
		public int item_index_x_y;
		/// <summary>方向</summary>
		public short way_type;

		public puzzle_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = item_template_id, obj[1] = item_index_x_y, obj[2] = way_type
		/// </summary>
		public void Parse(object[] obj)
		{
			item_template_id = Convert.ToUInt32(obj[0]);
			item_index_x_y = Convert.ToInt32(obj[1]);
			way_type = Convert.ToInt16(obj[2]);
		}
	}
}
