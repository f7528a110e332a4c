/*
 * Names the get_player_info request, which adds no fields and relies on ReqApiBase for everything
 * else.
 */
namespace Talrora.Net
{
    /// <summary>
    /// プレイヤー情報を取得する
    /// </summary>
    public class ReqGetPlayerInfo : ReqApiBase
    {
        public ReqGetPlayerInfo() : base() { }

        public override string ApiName { get { return "get_player_info"; } }

        public override bool IsSync { get { return true; } }
    };
}
