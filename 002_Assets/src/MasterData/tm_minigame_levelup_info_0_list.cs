namespace Talrora.Net
{
	/// <summary>
	/// A level: drop kinds, drops of each kind to vanish to level up, combo score (%), time kept (%) and time loss.
	/// </summary>
	public class tm_minigame_levelup_info_0_list
	{
		public int level;
		public int drop_kind_num;
		public int lvup_cond_num;
		public int mag_combo_score;
		public int reset_time_per;
		public int time_desc;
	}
}
