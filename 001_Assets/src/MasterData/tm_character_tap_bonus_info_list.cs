namespace Talrora.Net
{
	/// <summary>
	/// A tap reward.
	/// </summary>
	public class tm_character_tap_bonus_info_list
	{
		public int bonus_id;
		public int get_money;
		public int get_exp;
	}
}
