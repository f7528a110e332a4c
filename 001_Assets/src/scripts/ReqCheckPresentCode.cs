/*
 * Request for the add_reward_check_count API with no extra fields, marked sync so it bypasses the
 * deferred queue.
 */
using Talrora.Net;

namespace Talrora.Net
{
	/// <summary>
	/// 報酬チェックカウント加算
	/// </summary>
	public class ReqAddRewardCheckCount : ReqApiBase
	{
		public override string ApiName { get { return "add_reward_check_count"; } }
        public override bool IsSync { get { return true; } }
	}
}
