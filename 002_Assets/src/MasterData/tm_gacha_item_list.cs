using System;

namespace Talrora.Net
{
	/// <summary>
	/// The gachas' items.
	/// </summary>
	public class tm_gacha_item_list
	{
		public tm_gacha_item_list_list[] items = new tm_gacha_item_list_list[0];

		/// <summary>The item of that gacha and index, or null.</summary>
		public tm_gacha_item_list_list Get(uint gacha_id, short index)
		{
			return Array.Find(this.items, (tm_gacha_item_list_list p) => p.gacha_id == gacha_id && p.Index == index);
		}

		/// <summary>The items of that gacha.</summary>
		public tm_gacha_item_list_list[] Gets(uint gacha_id)
		{
			return Array.FindAll(this.items, (tm_gacha_item_list_list p) => p.gacha_id == gacha_id);
		}
	}
}
