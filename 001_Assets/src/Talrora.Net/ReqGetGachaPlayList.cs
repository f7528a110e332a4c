/*
 * Parameterless "get_gacha_play_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetGachaPlayList : ReqApiBase
	{
		public override string ApiName { get { return "get_gacha_play_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
