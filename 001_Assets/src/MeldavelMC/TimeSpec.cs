namespace MeldavelMC.Unity
{
	/// <summary>
	/// Lengths of time in seconds.
	/// </summary>
	public static class TimeSpec
	{
		public const int WEEK_SEC = 7 * 24 * 60 * 60;
	}
}
