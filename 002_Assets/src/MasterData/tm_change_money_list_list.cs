namespace Talrora.Net
{
	/// <summary>
	/// An exchange: money coins for payment tickets.
	/// </summary>
	public class tm_change_money_list_list
	{
		public int item_template_id;
		public int money;
		public int payment;
		public int draw_flag;
		public int new_arrived;
		public int view_priority;
	}
}
