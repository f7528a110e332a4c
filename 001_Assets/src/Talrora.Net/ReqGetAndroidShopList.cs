/*
 * Parameterless "get_android_shop_list" request; it overrides only ApiName and IsSync.
 */
namespace Talrora.Net
{
	public class ReqGetAndroidShopList : ReqApiBase
	{
		public override string ApiName { get { return "get_android_shop_list"; } }
		public override bool IsSync { get { return true; } }

	}
}
