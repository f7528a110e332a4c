/*
 * Declares the "calc_pretty_again" request; it has IsSync false and no fields beyond the base.
 */
using UnityEngine;

namespace Talrora.Net
{
	public class ReqCalcPrettyAgain : ReqApiBase
	{
		public ReqCalcPrettyAgain()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "calc_pretty_again"; }
		}

		public override bool IsSync
		{
			get { return false; }
		}
	}
}
