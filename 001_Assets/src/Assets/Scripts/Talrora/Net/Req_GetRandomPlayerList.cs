/*
 * Declares the get_random_player_list request; it overrides only ApiName and IsSync, leaving
 * validation, POST data and packing to ReqApiBase.
 */
using UnityEngine;

namespace Talrora.Net
{
    /// <summary>
    /// ランダムプレイヤーリスト取得
    /// </summary>
    /// <description>
    /// ランダムプレイヤーリストを取得する
    /// </description>
    public class ReqGetRandomPlayerList : ReqApiBase
    {
        public ReqGetRandomPlayerList() : base() { }

		public override string ApiName { get { return "get_random_player_list"; } }
        
        public override bool IsSync { get { return true; } }
    }
}
