namespace Talrora.Net
{
	/// <summary>
	/// A minigame: its best rank, free plays, and the reward for going past the best rank.
	/// </summary>
	public class tm_minigame_info_list
	{
		public uint minigame_id;
		public int rank_max;
		public int good_play_count;
		public int get_money_over;
		public int get_exp_over;
		public int get_ticket_over;
		public int get_ticket_piece_over;
		public int get_item_over;
	}
}
