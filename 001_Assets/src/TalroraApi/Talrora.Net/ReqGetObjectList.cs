/*
 * Parameterless "get_object_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetObjectList : ReqApiBase
	{
		public override string ApiName { get { return "get_object_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
