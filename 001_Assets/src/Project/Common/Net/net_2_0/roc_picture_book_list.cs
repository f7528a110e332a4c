/*
 * Holds the picture-book rows decoded from an answer block, plus a working list copied from them
 * so harvests can be counted on the client. Init must run after Parse: until then the list is
 * empty, so Get finds nothing and AddHarvestNum starts every flower from zero.
 */
using System;
using System.Collections.Generic;

namespace Talrora.Net
{
	/// <summary>
	/// 図鑑リスト
	/// </summary>
	public class roc_picture_book_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>図鑑情報リスト</summary>
		public picture_book_info[] roc_picture_book_info;

		public roc_picture_book_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_picture_book_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_picture_book_info = MsgPackHelper.ParseArrayList<picture_book_info>((object[])obj[1]);
		}

		private List<picture_book_info> items = new List<picture_book_info>();

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Init()
		{
			items = new List<picture_book_info>();
			// A null array leaves the list empty instead of throwing.
			if (roc_picture_book_info != null)
			{
				items.AddRange(roc_picture_book_info);
			}
		}

		/// <summary>
		/// 指定の種(花)の図鑑情報(なければnull)
		/// </summary>
		public picture_book_info Get(int item_template_id)
		{
			// Linear search; if the server sent the same id twice, the first row wins.
			foreach (picture_book_info info in items)
			{
				if (info.item_template_id == (uint)item_template_id) return info;
			}
			return null;
		}

		/// <summary>
		/// 収穫を記録(time: 収穫した時間)
		/// </summary>
		public void AddHarvestNum(int item_template_id, int time)
		{
			picture_book_info info = Get(item_template_id);
			// A flower harvested for the first time gets a new row with count 0, which the
			// increment below raises to 1.
			if (info == null)
			{
				info = new picture_book_info();
				info.item_template_id = (uint)item_template_id;
				items.Add(info);
			}
			info.get_item_count++;
		}
	}
}
