using System;

namespace Talrora.Net
{
	/// <summary>
	/// The minigames' item shop.
	/// </summary>
	public class tm_minigame_shop_list
	{
		public tm_minigame_shop_list_list[] items = new tm_minigame_shop_list_list[0];

		/// <summary>That minigame's offer of that item, or null.</summary>
		public tm_minigame_shop_list_list Get(int minigame_id, int item_template_id)
		{
			return Array.Find(this.items, (tm_minigame_shop_list_list p) => p.minigame_id == minigame_id && p.item_template_id == item_template_id);
		}
	}
}
