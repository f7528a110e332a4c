using System;

namespace Talrora.Net
{
	/// <summary>
	/// The login-stamp cards.
	/// </summary>
	public class tm_login_bonus_info
	{
		public tm_login_bonus_info_list[] items = new tm_login_bonus_info_list[0];

		/// <summary>The row of that bonus_id, or null.</summary>
		public tm_login_bonus_info_list Get(uint id)
		{
			return Array.Find(this.items, (tm_login_bonus_info_list p) => p.bonus_id == (int)id);
		}
	}
}
