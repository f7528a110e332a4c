/*
 * Parameterless "get_friend_present_player_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetFriendPresentPlayerList : ReqApiBase
	{
		public override string ApiName { get { return "get_friend_present_player_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
