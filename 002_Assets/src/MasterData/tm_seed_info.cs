using System;

namespace Talrora.Net
{
	/// <summary>
	/// The seeds.
	/// </summary>
	public class tm_seed_info
	{
		public tm_seed_info_list[] items = new tm_seed_info_list[0];

		/// <summary>The row of that item_template_id, or null.</summary>
		public tm_seed_info_list GetFromID(int id)
		{
			return Array.Find(this.items, (tm_seed_info_list p) => p.item_template_id == id);
		}
	}
}
