using MeldavelMC.Unity;

namespace Talrora.Net
{
	/// <summary>
	/// The server's clock, as the master data's open and close times (unix seconds) are read against it.
	/// </summary>
	public static class MasterDataClock
	{
		public static long Now
		{
			get { return (long)MCSystem.GetUnixTimeServerTime(); }
		}

		/// <summary>From startTime until closeTime (0: never closes).</summary>
		public static bool IsOpen(long startTime, long closeTime)
		{
			long now = Now;
			return startTime <= now && (closeTime == 0 || now < closeTime);
		}
	}
}
