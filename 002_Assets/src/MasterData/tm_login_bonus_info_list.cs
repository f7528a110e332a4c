namespace Talrora.Net
{
	/// <summary>
	/// A login-stamp card: open from start_time to end_time, max_count stamps; payment tickets stamp a missed day.
	/// </summary>
	public class tm_login_bonus_info_list
	{
		public int bonus_id;
		public long start_time;
		public long end_time;
		public int max_count;
		public int payment;
		public int main_item_template_id;

		/// <summary>Between its start and end time (0: no end).</summary>
		public bool IsOpen()
		{
			return MasterDataClock.IsOpen(this.start_time, this.end_time);
		}
	}
}
