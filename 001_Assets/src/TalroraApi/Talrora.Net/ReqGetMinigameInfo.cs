/*
 * Parameterless "get_minigame_info" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetMinigameInfo : ReqApiBase
	{
		public override string ApiName { get { return "get_minigame_info"; } }
		public override bool IsSync { get { return true; } }

	}
}
