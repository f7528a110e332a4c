/*
 * Builds a "feed_lv_bonus" request with one short town level, serialized after the base fields as
 * form data or as an object array.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqFeedLvBonus : ReqApiBase
	{
		public override string ApiName { get { return "feed_lv_bonus"; } }
		public override bool IsSync { get { return true; } }

		public short town_lv { get; set; }

		public override bool IsValid()
		{
			if (!base.IsValid()) {
				return false;
			}

			// Unlike the id fields, town_lv is given a lower bound of 1 rather than the minimum of
			// its type.
			if (!IsValid_short(this.town_lv, true, 1, short.MaxValue)) { return false; }

			return true;
		}

		public override string ToPostData()
		{
			StringBuilder value = new StringBuilder();
			value.Append(base.ToPostData());

			if (value.Length > 0) {
				value.Append("&");
			}

			value.Append("town_lv=" + this.town_lv);
			return value.ToString();
		}

		public override object[] Pack()
		{
			List<object> list = new List<object>();
			list.AddRange(base.Pack());

			list.Add(this.town_lv);
			return list.ToArray();
		}

		public override void Unpack(object[] obj, ref int __count)
		{
			base.Unpack(obj, ref __count);

{
int __tmp_count = __count;
	// Convert.ToInt16 throws an OverflowException for values outside the short range.
	this.town_lv = Convert.ToInt16(obj[__tmp_count]);
}
__count++;
		}
	}
}
