/*
 * Parameterless "get_harvest_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetHarvestList : ReqApiBase
	{
		public override string ApiName { get { return "get_harvest_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
