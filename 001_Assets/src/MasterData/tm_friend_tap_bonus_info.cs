using System;

namespace Talrora.Net
{
	/// <summary>
	/// The rewards of watering a friend's planter.
	/// </summary>
	public class tm_friend_tap_bonus_info
	{
		public tm_friend_tap_bonus_info_list[] items = new tm_friend_tap_bonus_info_list[0];

		/// <summary>The row of that bonus_id, or null.</summary>
		public tm_friend_tap_bonus_info_list GetFromId(int id)
		{
			return Array.Find(this.items, (tm_friend_tap_bonus_info_list p) => p.bonus_id == id);
		}

		/// <summary>A reward drawn by rate; the ones with tickets only when withTickets.</summary>
		public tm_friend_tap_bonus_info_list GetRandom(bool withTickets)
		{
			tm_friend_tap_bonus_info_list[] candidates = Array.FindAll(this.items, (tm_friend_tap_bonus_info_list p) =>
				p.rate > 0 && (withTickets || (p.get_ticket <= 0 && p.get_ticket_piece <= 0)));
			int total = 0;
			foreach (tm_friend_tap_bonus_info_list p in candidates)
			{
				total += p.rate;
			}
			if (total <= 0)
			{
				return null;
			}
			int draw = UnityEngine.Random.Range(0, total);
			foreach (tm_friend_tap_bonus_info_list p in candidates)
			{
				draw -= p.rate;
				if (draw < 0)
				{
					return p;
				}
			}
			return null;
		}
	}
}
