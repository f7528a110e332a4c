/*
 * Parameterless "get_apple_shop_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetAppleShopList : ReqApiBase
	{
		public override string ApiName { get { return "get_apple_shop_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
