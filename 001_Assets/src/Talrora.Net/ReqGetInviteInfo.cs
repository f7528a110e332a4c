/*
 * Parameterless "get_invite_info" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetInviteInfo : ReqApiBase
	{
		public override string ApiName { get { return "get_invite_info"; } }
		public override bool IsSync { get { return true; } }

	}
}
