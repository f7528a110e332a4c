namespace Talrora.Net
{
	/// <summary>
	/// A quest: its clear condition (clear_type, a ServerDefine; value_0..2) and reward.
	/// </summary>
	public class tm_quest_list_list
	{
		public int quest_id;
		public int quest_type;
		public int text_type;
		public uint clear_type;
		public int value_0;
		public int value_1;
		public int value_2;
		public int get_money;
		public int get_exp;
		public int get_ticket;
		public int get_item;
		public int get_item_count;
		public int draw_flag;
		public long close_time;

		/// <summary>Not past its close time (0: never closes).</summary>
		public bool IsOpen()
		{
			return MasterDataClock.IsOpen(0, this.close_time);
		}

		public bool IsType(ServerDefine type)
		{
			return this.clear_type == (uint)type;
		}
	}
}
