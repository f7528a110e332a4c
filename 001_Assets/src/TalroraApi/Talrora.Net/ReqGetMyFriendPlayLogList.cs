/*
 * Parameterless "get_my_friend_play_log_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetMyFriendPlayLogList : ReqApiBase
	{
		public override string ApiName { get { return "get_my_friend_play_log_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
