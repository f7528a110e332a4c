using System;

namespace Talrora.Net
{
	/// <summary>
	/// The match-3 minigame's levels.
	/// </summary>
	public class tm_minigame_levelup_info_0
	{
		public tm_minigame_levelup_info_0_list[] items = new tm_minigame_levelup_info_0_list[0];

		/// <summary>The row of that level, or null.</summary>
		public tm_minigame_levelup_info_0_list Get(int level)
		{
			return Array.Find(this.items, (tm_minigame_levelup_info_0_list p) => p.level == level);
		}
	}
}
