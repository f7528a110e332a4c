namespace Talrora.Net
{
    /// <summary>
    /// Models the "review_ios" request, which adds no fields and reports true for IsSync. All other
    /// behavior comes from ReqApiBase.
    /// </summary>
    public class ReqReviewIos : ReqApiBase
    {
        public ReqReviewIos()
        {
        }

        public override string ApiName
        {
            get
            {
                return "review_ios";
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
