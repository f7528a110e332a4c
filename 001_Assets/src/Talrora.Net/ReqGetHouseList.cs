/*
 * Parameterless "get_house_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetHouseList : ReqApiBase
	{
		public override string ApiName { get { return "get_house_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
