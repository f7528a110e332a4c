using System;

namespace Talrora.Net
{
	/// <summary>
	/// The minigames' event rewards (for a rank A).
	/// </summary>
	public class tm_minigame_event_item
	{
		public tm_minigame_event_item_list[] items = new tm_minigame_event_item_list[0];

		/// <summary>The event of that minigame running now, or null.</summary>
		public tm_minigame_event_item_list GetCurrentEvent(uint minigame_id)
		{
			return Array.Find(this.items, (tm_minigame_event_item_list p) =>
				p.minigame_id == minigame_id && MasterDataClock.IsOpen(p.start_time, p.end_time));
		}
	}
}
