namespace Talrora.Net
{
	/// <summary>
	/// A watering reward; rate weighs the random draw.
	/// </summary>
	public class tm_friend_tap_bonus_info_list
	{
		public int bonus_id;
		public int rate;
		public int get_money;
		public int get_exp;
		public int get_ticket;
		public int get_ticket_piece;
	}
}
