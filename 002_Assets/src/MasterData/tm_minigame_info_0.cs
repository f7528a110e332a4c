using System;

namespace Talrora.Net
{
	/// <summary>
	/// The match-3 minigame's play settings.
	/// </summary>
	public class tm_minigame_info_0
	{
		public tm_minigame_info_0_list[] items = new tm_minigame_info_0_list[0];

		/// <summary>The row of that minigame_id, or null.</summary>
		public tm_minigame_info_0_list Get(int id)
		{
			return Array.Find(this.items, (tm_minigame_info_0_list p) => p.minigame_id == id);
		}
	}
}
