/*
 * Builds a "feed_login_bonus_bonus" request carrying a bonus id and a login count. ToPostData,
 * Pack and Unpack all handle the two fields in the same order, bonus_id then login_count, after
 * the base fields.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqFeedLoginBonusBonus : ReqApiBase
	{
		public override string ApiName { get { return "feed_login_bonus_bonus"; } }
		public override bool IsSync { get { return true; } }

		public uint bonus_id { get; set; }
		public short login_count { get; set; }

		public override bool IsValid()
		{
			if (!base.IsValid()) {
				return false;
			}

			if (!IsValid_uint(this.bonus_id, true, 0, uint.MaxValue)) { return false; }
			// login_count is a short, and its bounds cover the whole short range, negatives
			// included.
			if (!IsValid_short(this.login_count, true, short.MinValue, short.MaxValue)) { return false; }

			return true;
		}

		public override string ToPostData()
		{
			StringBuilder value = new StringBuilder();
			value.Append(base.ToPostData());

			if (value.Length > 0) {
				value.Append("&");
			}

			value.Append("bonus_id=" + this.bonus_id);
			// With an empty base, bonus_id 7 and login_count 3 give "bonus_id=7&login_count=3".
			value.Append("&login_count=" + this.login_count);
			return value.ToString();
		}

		public override object[] Pack()
		{
			List<object> list = new List<object>();
			list.AddRange(base.Pack());

			list.Add(this.bonus_id);
			list.Add(this.login_count);
			return list.ToArray();
		}

		public override void Unpack(object[] obj, ref int __count)
		{
			base.Unpack(obj, ref __count);

{
int __tmp_count = __count;
	this.bonus_id = Convert.ToUInt32(obj[__tmp_count]);
}
__count++;
{
int __tmp_count = __count;
	// Convert.ToInt16 throws an OverflowException if the element lies outside -32768 to 32767.
	this.login_count = Convert.ToInt16(obj[__tmp_count]);
}
__count++;
		}
	}
}
