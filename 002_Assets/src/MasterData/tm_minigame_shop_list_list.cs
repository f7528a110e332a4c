namespace Talrora.Net
{
	/// <summary>
	/// A minigame item on sale: count items for price coins or payment tickets.
	/// </summary>
	public class tm_minigame_shop_list_list
	{
		public int minigame_id;
		public int item_template_id;
		public int count;
		public int price;
		public int payment;
		public int view_priority;
	}
}
