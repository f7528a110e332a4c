using System;

namespace Talrora.Net
{
	/// <summary>
	/// The roof decorations and the character each belongs to.
	/// </summary>
	public class tm_decoration_info
	{
		public tm_decoration_info_list[] items = new tm_decoration_info_list[0];

		/// <summary>The row of that item_template_id, or null.</summary>
		public tm_decoration_info_list GetFromId(int id)
		{
			return Array.Find(this.items, (tm_decoration_info_list p) => p.item_template_id == id);
		}
	}
}
