/*
 * Declares the payment_login_bonus request, which adds no fields beyond the base and is marked
 * sync.
 */
using Ionic.Zlib;

namespace Talrora.Net
{
	public class ReqPaymentLoginBonus : ReqApiBase
	{
		public ReqPaymentLoginBonus() : base()
		{
		}

		public override string ApiName { get { return "payment_login_bonus"; } }
		public override bool IsSync { get { return true; } }

	}

}
