namespace Talrora.Net
{
	/// <summary>
	/// A rank of a minigame: the score it needs and the grow items it gives.
	/// </summary>
	public class tm_minigame_rank_info_list
	{
		public uint minigame_id;
		public uint rank;
		public int rank_score;
		public int grow_count;
	}
}
