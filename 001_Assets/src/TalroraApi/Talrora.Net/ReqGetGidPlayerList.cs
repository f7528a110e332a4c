/*
 * Parameterless "get_gid_player_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetGidPlayerList : ReqApiBase
	{
		public override string ApiName { get { return "get_gid_player_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
