/*
 * Names the get_shop_list request; it carries no parameters beyond those of ReqApiBase.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// ショップリスト取得
    /// </summary>
    public class ReqGetShopList : ReqApiBase
    {
        public ReqGetShopList() : base() { }

		public override string ApiName { get { return "get_shop_list"; } }
        
        public override bool IsSync { get { return true; } }
    }
}
