namespace Talrora.Net
{
	/// <summary>
	/// A market item: shop_tag (ones: 5 roof, 6 seed, 9 beginner; tens: special), price (coins) or payment (tickets).
	/// </summary>
	public class tm_npc_shop_list_list
	{
		public int item_template_id;
		public int shop_tag;
		public int price;
		public int payment;
		public int draw_flag;
		public int new_arrived;
		public int view_priority;
		public long close_time;

		/// <summary>Not past its close time (0: never closes).</summary>
		public bool IsOpen()
		{
			return MasterDataClock.IsOpen(0, this.close_time);
		}

		/// <summary>On the special tab.</summary>
		public bool IsSpecial()
		{
			return this.shop_tag / 10 != 0;
		}
	}
}
