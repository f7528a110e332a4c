using System;

namespace Talrora.Net
{
	/// <summary>
	/// The minigames' ranks.
	/// </summary>
	public class tm_minigame_rank_info
	{
		public tm_minigame_rank_info_list[] items = new tm_minigame_rank_info_list[0];

		/// <summary>The ranks of that minigame, lowest score first.</summary>
		public tm_minigame_rank_info_list[] Get(uint minigame_id)
		{
			tm_minigame_rank_info_list[] found = Array.FindAll(this.items, (tm_minigame_rank_info_list p) => p.minigame_id == minigame_id);
			Array.Sort(found, (tm_minigame_rank_info_list a, tm_minigame_rank_info_list b) => a.rank_score.CompareTo(b.rank_score));
			return found;
		}
	}
}
