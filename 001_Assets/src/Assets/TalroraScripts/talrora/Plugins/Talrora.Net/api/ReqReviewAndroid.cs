/*
 * Models the "review_android" request, which adds no fields and reports true for IsSync. All other
 * behavior comes from ReqApiBase.
 */
namespace Talrora.Net
{
    public class ReqReviewAndroid : ReqApiBase
    {
        public ReqReviewAndroid()
        {
        }

        public override string ApiName
        {
            get
            {
                return "review_android";
            }
        }

        public override bool IsSync
        {
            get
            {
                return true;
            }
        }
    }
}
