/*
 * Decodes the present list from an answer block and totals the item counts it holds for one item.
 */
using System;

namespace Talrora.Net
{
	/// <summary>
	/// プレゼントリスト
	/// </summary>
	public class roc_present_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>プレゼント情報リスト</summary>
		public present_info[] roc_present_info;

		public roc_present_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_present_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_present_info = MsgPackHelper.ParseArrayList<present_info>((object[])obj[1]);
		}

		/// <summary>
		/// 指定のアイテムがプレゼントで届いている数
		/// </summary>
		public int GetItemCount(uint item_template_id)
		{
			int count = 0;
			// With no rows the total is 0.
			if (roc_present_info == null) return count;
			foreach (present_info info in roc_present_info)
			{
				// Presents for other items are skipped; for example, rows with counts 2 and 3 for
				// the asked item give 5.
				if (info.get_item_template_id != item_template_id) continue;
				count += info.get_item_count;
			}
			return count;
		}
	}
}
