using System;

namespace Talrora.Net
{
	/// <summary>
	/// 倉庫のオブジェクト情報
	/// </summary>
	public class back_object_info : IMsgPack
	{
		/// <summary>テンプレートのアイテムID</summary>
		public uint item_template_id;
		/// <summary>個数</summary>
		public int count;

		public back_object_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = item_template_id, obj[1] = count
		/// </summary>
		public void Parse(object[] obj)
		{
			item_template_id = Convert.ToUInt32(obj[0]);
			count = Convert.ToInt32(obj[1]);
		}
	}
}
