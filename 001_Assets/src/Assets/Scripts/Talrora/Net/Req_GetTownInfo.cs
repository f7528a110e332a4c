/*
 * Names the get_town_info request; only ApiName and IsSync are overridden, so all request data
 * comes from ReqApiBase.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// 街情報取得
    /// </summary>
    /// <description>
    /// 街情報取得
    /// </description>
    public class ReqGetTownInfo : ReqApiBase
    {
        public ReqGetTownInfo() : base() { }

        public override string ApiName { get { return "get_town_info"; } }
        
        public override bool IsSync { get { return true; } }
    }
}
