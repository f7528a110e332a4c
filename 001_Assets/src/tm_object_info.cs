using System;

namespace Talrora.Net
{
	/// <summary>
	/// The object catalogue's master data: one MapObjectInfo.Item a row.
	/// </summary>
	public class tm_object_info
	{
		public MapObjectInfo.Item[] items = new MapObjectInfo.Item[0];

		/// <summary>The row of that template id, or null.</summary>
		public MapObjectInfo.Item GetFromID(int id)
		{
			return Array.Find(this.items, (MapObjectInfo.Item p) => p.ID == id);
		}
	}
}
