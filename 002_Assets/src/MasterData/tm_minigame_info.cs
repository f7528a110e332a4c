using System;

namespace Talrora.Net
{
	/// <summary>
	/// The minigames.
	/// </summary>
	public class tm_minigame_info
	{
		public tm_minigame_info_list[] items = new tm_minigame_info_list[0];

		/// <summary>The row of that minigame_id, or null.</summary>
		public tm_minigame_info_list Get(uint id)
		{
			return Array.Find(this.items, (tm_minigame_info_list p) => p.minigame_id == id);
		}
	}
}
