namespace Talrora.Net
{
	/// <summary>
	/// A gacha: price (coins) or payment (tickets; first_payment the first time); Id is its gacha_id.
	/// </summary>
	public class tm_gacha_list_list
	{
		public uint gacha_id;
		public int price;
		public int payment;
		public int first_payment;
		public long close_time;

		public uint Id
		{
			get { return this.gacha_id; }
		}

		/// <summary>Not past its close time (0: never closes).</summary>
		public bool IsOpen()
		{
			return MasterDataClock.IsOpen(0, this.close_time);
		}

		/// <summary>Whole days left until it closes (0: no close time).</summary>
		public int LeftDay()
		{
			if (this.close_time == 0)
			{
				return 0;
			}
			long left = this.close_time - MasterDataClock.Now;
			return (left <= 0) ? 0 : (int)((left + 86399) / 86400);
		}
	}
}
