namespace Talrora.Net
{
	/// <summary>
	/// The market's goods (objects, roofs, seeds).
	/// </summary>
	public class tm_npc_shop_list
	{
		public tm_npc_shop_list_list[] items = new tm_npc_shop_list_list[0];
	}
}
