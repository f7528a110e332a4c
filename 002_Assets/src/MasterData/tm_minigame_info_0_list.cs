namespace Talrora.Net
{
	/// <summary>
	/// A match-3 minigame's time (seconds), time recovered per special drop, and grow items per special drop.
	/// </summary>
	public class tm_minigame_info_0_list
	{
		public int minigame_id;
		public int max_time;
		public int recovery_time;
		public int add_grow_count;
	}
}
