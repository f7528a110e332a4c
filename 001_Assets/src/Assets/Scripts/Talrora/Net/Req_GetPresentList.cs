/*
 * Defines the get_present_list request; with no fields of its own, it posts and packs only the
 * ReqApiBase data.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// プレゼントリスト取得
    /// </summary>
    public class ReqGetPresentList : ReqApiBase
    {
        public ReqGetPresentList() : base() { }

		public override string ApiName { get { return "get_present_list"; } }
        
        public override bool IsSync { get { return true; } }
    }
}
