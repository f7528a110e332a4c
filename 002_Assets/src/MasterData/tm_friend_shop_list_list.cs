namespace Talrora.Net
{
	/// <summary>
	/// A present: its price (coins) or payment (tickets) and what the friend gets.
	/// </summary>
	public class tm_friend_shop_list_list
	{
		public int item_template_id;
		public int price;
		public int payment;
		public int send_money;
		public int send_ticket;
		public int send_exp;
		public int draw_flag;
		public int view_priority;
	}
}
