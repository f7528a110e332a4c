using System;
using System.Collections.Generic;

namespace Talrora.Net
{
	/// <summary>
	/// The characters.
	/// </summary>
	public class tm_character_list
	{
		public tm_character_list_list[] items = new tm_character_list_list[0];

		/// <summary>The row of that Id, or null.</summary>
		public tm_character_list_list GetFromID(uint id)
		{
			return Array.Find(this.items, (tm_character_list_list p) => p.Id == id);
		}

		/// <summary>The characters of that kind.</summary>
		public List<tm_character_list_list> GetItems(CharacterKind kind)
		{
			return new List<tm_character_list_list>(Array.FindAll(this.items, (tm_character_list_list p) => p.Kind == kind));
		}
	}
}
