/*
 * Names the get_update_flag_info request; with no fields, it sends and packs only the ReqApiBase
 * data.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// アップデートフラグ情報取得
    /// </summary>
    public class ReqGetUpdateFlagInfo : ReqApiBase
    {
        public ReqGetUpdateFlagInfo() : base() { }

		public override string ApiName { get { return "get_update_flag_info"; } }

        public override bool IsSync { get { return true; } }
    }
}
