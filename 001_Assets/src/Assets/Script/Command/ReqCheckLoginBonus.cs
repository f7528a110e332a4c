/*
 * Declares the "check_login_bonus" request, which has IsSync true and no fields of its own.
 */
using UnityEngine;

namespace Talrora.Net
{
	public class ReqCheckLoginBonus : ReqApiBase
	{
		public ReqCheckLoginBonus()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "check_login_bonus"; }
		}

		public override bool IsSync
		{
			get { return true; }
		}
	}
}
