using System;

namespace Talrora.Net
{
	/// <summary>
	/// The quests.
	/// </summary>
	public class tm_quest_list
	{
		public tm_quest_list_list[] items = new tm_quest_list_list[0];

		/// <summary>The row of that quest_id, or null.</summary>
		public tm_quest_list_list Get(int id)
		{
			return Array.Find(this.items, (tm_quest_list_list p) => p.quest_id == id);
		}
	}
}
