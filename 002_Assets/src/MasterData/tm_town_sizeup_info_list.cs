namespace Talrora.Net
{
	/// <summary>
	/// A world: its number (size), the town level it needs, its price or payment and build time (seconds).
	/// </summary>
	public class tm_town_sizeup_info_list
	{
		public int size;
		public int unlock_lv;
		public int price;
		public int payment;
		public int set_time;
	}
}
