namespace Talrora.Net
{
	/// <summary>
	/// An event reward of a minigame, given from start_time to end_time.
	/// </summary>
	public class tm_minigame_event_item_list
	{
		public uint minigame_id;
		public long start_time;
		public long end_time;
		public int get_item;
		public int get_money;
		public int get_exp;
		public int get_ticket;
		public int get_ticket_piece;
	}
}
