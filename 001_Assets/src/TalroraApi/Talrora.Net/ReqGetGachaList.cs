/*
 * Parameterless "get_gacha_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetGachaList : ReqApiBase
	{
		public override string ApiName { get { return "get_gacha_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
