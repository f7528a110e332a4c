namespace Talrora.Net
{
	/// <summary>
	/// A seed: its price (coins each planter) or payment (tickets), grow and dead time (seconds), harvest, and the tickets to rush it.
	/// </summary>
	public class tm_seed_info_list
	{
		public int item_template_id;
		public int price;
		public int payment;
		public int grow_time;
		public int dead_time;
		public int get_money;
		public int get_exp;
		public int get_now_payment;
	}
}
