using System;

namespace Talrora.Net
{
	/// <summary>
	/// The login stamps' rewards.
	/// </summary>
	public class tm_login_bonus_item_info
	{
		public tm_login_bonus_item_info_list[] items = new tm_login_bonus_item_info_list[0];

		/// <summary>The rewards of that card, by stamp number.</summary>
		public tm_login_bonus_item_info_list[] GetItems(uint bonus_id)
		{
			tm_login_bonus_item_info_list[] found = Array.FindAll(this.items, (tm_login_bonus_item_info_list p) => p.bonus_id == (int)bonus_id);
			Array.Sort(found, (tm_login_bonus_item_info_list a, tm_login_bonus_item_info_list b) => a.login_count - b.login_count);
			return found;
		}
	}
}
