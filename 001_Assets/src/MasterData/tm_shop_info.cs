using System;

namespace Talrora.Net
{
	/// <summary>
	/// The shops' proceeds.
	/// </summary>
	public class tm_shop_info
	{
		public tm_shop_info_list[] items = new tm_shop_info_list[0];

		/// <summary>The row of that item_template_id, or null.</summary>
		public tm_shop_info_list Get(int id)
		{
			return Array.Find(this.items, (tm_shop_info_list p) => p.item_template_id == id);
		}
	}
}
