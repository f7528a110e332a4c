using System;

namespace Talrora.Net
{
	/// <summary>
	/// 図鑑情報(花ごとの収穫数)
	/// </summary>
	public class picture_book_info : IMsgPack
	{
		/// <summary>種(花)のID</summary>
		public uint item_template_id;
		/// <summary>収穫した数</summary>
		public int get_item_count;

		public picture_book_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = item_template_id, obj[1] = get_item_count
		/// </summary>
		public void Parse(object[] obj)
		{
			item_template_id = Convert.ToUInt32(obj[0]);
			get_item_count = Convert.ToInt32(obj[1]);
		}
	}
}
