/*
 * Names the get_play_log_list request; with no fields of its own, it leaves validation, POST data
 * and packing to ReqApiBase.
 */
using UnityEngine;

namespace Talrora.Net
{
    public class ReqGetPlayLogList : ReqApiBase
    {
        public ReqGetPlayLogList() : base() { }
		public override string ApiName { get { return "get_play_log_list"; } }
        public override bool IsSync { get { return true; } }
    };
}
