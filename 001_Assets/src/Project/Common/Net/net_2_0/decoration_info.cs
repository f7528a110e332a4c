using System;

namespace Talrora.Net
{
	/// <summary>
	/// 装飾情報
	/// </summary>
	public class decoration_info : IMsgPack
	{
		/// <summary>装飾のアイテムID</summary>
		public uint item_template_id;

		public decoration_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = item_template_id
		/// </summary>
		public void Parse(object[] obj)
		{
			item_template_id = Convert.ToUInt32(obj[0]);
		}
	}
}
