/*
 * Parameterless "get_friend_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetFriendList : ReqApiBase
	{
		public override string ApiName { get { return "get_friend_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
