/*
 * Declares the get_total_info request, which has no fields of its own and inherits validation,
 * POST building and packing unchanged.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// 全体情報取得
    /// </summary>
    /// <description>
    /// 全体情報取得
    /// </description>
    public class ReqGetTotalInfo : ReqApiBase
    {
        public ReqGetTotalInfo() : base() { }

        public override string ApiName { get { return "get_total_info"; } }
        
        public override bool IsSync { get { return true; } }
    }
}
