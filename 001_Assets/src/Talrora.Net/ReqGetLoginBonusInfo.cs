/*
 * Parameterless "get_login_bonus_info" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetLoginBonusInfo : ReqApiBase
	{
		public override string ApiName { get { return "get_login_bonus_info"; } }
		public override bool IsSync { get { return true; } }

	}
}
