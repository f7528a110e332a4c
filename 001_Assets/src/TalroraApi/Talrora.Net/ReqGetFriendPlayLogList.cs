/*
 * Parameterless "get_friend_play_log_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetFriendPlayLogList : ReqApiBase
	{
		public override string ApiName { get { return "get_friend_play_log_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
