using System;

namespace Talrora.Net
{
	/// <summary>
	/// The gachas.
	/// </summary>
	public class tm_gacha_list
	{
		public tm_gacha_list_list[] items = new tm_gacha_list_list[0];

		/// <summary>The gachas open now.</summary>
		public tm_gacha_list_list[] GetDisplayItems()
		{
			return Array.FindAll(this.items, (tm_gacha_list_list p) => p.IsOpen());
		}
	}
}
