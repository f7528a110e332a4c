/*
 * Parameterless "feed_time_bonus" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqFeedTimeBonus : ReqApiBase
	{
		public override string ApiName { get { return "feed_time_bonus"; } }
		public override bool IsSync { get { return true; } }

	}
}
