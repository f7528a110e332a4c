/*
 * Parameterless "get_decoration_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetDecorationList : ReqApiBase
	{
		public override string ApiName { get { return "get_decoration_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
