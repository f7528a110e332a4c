/*
 * Parameterless "get_friend_action_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetFriendActionList : ReqApiBase
	{
		public override string ApiName { get { return "get_friend_action_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
