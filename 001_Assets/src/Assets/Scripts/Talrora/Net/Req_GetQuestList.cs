/*
 * Names the get_quest_list request and adds no fields, so validation, POST data and packing are
 * those of ReqApiBase.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// クエストリスト取得
    /// </summary>
    public class ReqGetQuestList : ReqApiBase
    {
        public ReqGetQuestList() : base() { }

		public override string ApiName { get { return "get_quest_list"; } }
        
        public override bool IsSync { get { return true; } }
    }
}
