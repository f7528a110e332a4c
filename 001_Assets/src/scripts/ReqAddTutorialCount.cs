/*
 * Request for the add_tutorial_count API, marked sync so it stays out of the deferred queue.
 */
using Talrora.Net;

namespace Talrora.Net
{
	/// <summary>
	/// チュートリアルカウント加算
	/// </summary>
	public class ReqAddTutorialCount : ReqApiBase
	{
		public override string ApiName { get { return "add_tutorial_count"; } }
        public override bool IsSync { get { return true; } }
	}
}
