using System;

namespace Talrora.Net
{
	/// <summary>
	/// プランター情報
	/// </summary>
	public class planter_info : IMsgPack
	{
		/// <summary>テンプレートのアイテムID</summary>
		public uint item_template_id;
		/// <summary>配置位置(ワールド<<24 | X<<12 | Y)</summary>
		public int item_index_x_y;
		/// <summary>ステータス(3:枯れ)</summary>
		public byte status;
		/// <summary>方向</summary>
		public short way_type;
		/// <summary>種ID</summary>
		public uint seed_id;
		/// <summary>種まき時間</summary>
		public int start_time;
		/// <summary>種まきから収穫までの時間</summary>
		public int end_time;
		/// <summary>収穫から枯れるまでの時間</summary>
		public int dead_time;

		public planter_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = item_template_id, obj[1] = item_index_x_y, obj[2] = status, obj[3] = way_type, obj[4] = seed_id, obj[5] = start_time, obj[6] = end_time, obj[7] = dead_time
		/// </summary>
		public void Parse(object[] obj)
		{
			item_template_id = Convert.ToUInt32(obj[0]);
			item_index_x_y = Convert.ToInt32(obj[1]);
			status = Convert.ToByte(obj[2]);
			way_type = Convert.ToInt16(obj[3]);
			seed_id = Convert.ToUInt32(obj[4]);
			start_time = Convert.ToInt32(obj[5]);
			end_time = Convert.ToInt32(obj[6]);
			dead_time = Convert.ToInt32(obj[7]);
		}
	}
}
