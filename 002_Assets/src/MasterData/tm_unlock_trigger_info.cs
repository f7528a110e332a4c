using System;

namespace Talrora.Net
{
	/// <summary>
	/// What unlocks the items.
	/// </summary>
	public class tm_unlock_trigger_info
	{
		public tm_unlock_trigger_info_list[] items = new tm_unlock_trigger_info_list[0];

		/// <summary>The row of that itemID, or null.</summary>
		public tm_unlock_trigger_info_list GetFromID(int id)
		{
			return Array.Find(this.items, (tm_unlock_trigger_info_list p) => p.itemID == id);
		}
	}
}
