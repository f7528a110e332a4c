using System;

namespace Talrora.Net
{
	/// <summary>
	/// The rewards of tapping a character.
	/// </summary>
	public class tm_character_tap_bonus_info
	{
		public tm_character_tap_bonus_info_list[] items = new tm_character_tap_bonus_info_list[0];

		/// <summary>The row of that bonus_id, or null.</summary>
		public tm_character_tap_bonus_info_list Get(int id)
		{
			return Array.Find(this.items, (tm_character_tap_bonus_info_list p) => p.bonus_id == id);
		}

		/// <summary>The normal tap reward (the first row), or null.</summary>
		public tm_character_tap_bonus_info_list GetBonusNormal()
		{
			return (this.items.Length > 0) ? this.items[0] : null;
		}
	}
}
