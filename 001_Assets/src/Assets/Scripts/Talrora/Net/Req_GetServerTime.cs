/*
 * Identifies the get_server_time request; it has no fields, so it sends only the ReqApiBase POST
 * data.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// サーバーの時間取得
    /// </summary>
    public class ReqGetServerTime : ReqApiBase
    {
        public ReqGetServerTime() : base() { }

		public override string ApiName { get { return "get_server_time"; } }
        
        public override bool IsSync { get { return true; } }
    }
}
