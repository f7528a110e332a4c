/*
 * Builds a "get_maintenance_udid" request carrying one udid string. The string is URL-escaped in
 * the form data and appended after the base values in the packed array.
 */
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqGetMaintenanceUdid : ReqApiBase
	{
		public override string ApiName { get { return "get_maintenance_udid"; } }
		public override bool IsSync { get { return true; } }

		public string udid { get; set; }

		public override bool IsValid()
		{
			if (!base.IsValid()) {
				return false;
			}

			if (!IsValid_string(this.udid, true)) { return false; }

			return true;
		}

		public override string ToPostData()
		{
			StringBuilder value = new StringBuilder();
			value.Append(base.ToPostData());

			if (value.Length > 0) {
				value.Append("&");
			}

			value.Append("udid=" + EscapeURL(this.udid));
			return value.ToString();
		}

		public override object[] Pack()
		{
			List<object> list = new List<object>();
			list.AddRange(base.Pack());

			list.Add(this.udid);
			return list.ToArray();
		}

		public override void Unpack(object[] obj, ref int __count)
		{
			base.Unpack(obj, ref __count);

{
if (obj[__count] is byte[]) {
	int __tmp_count = __count;
	// Byte arrays are decoded as UTF-8; any other element, null included, leaves udid empty.
	this.udid = System.Text.Encoding.UTF8.GetString(obj[__tmp_count] as byte[]);
}
else {
	this.udid = string.Empty;
}
}
// The counter advances in both branches, so one slot is always consumed.
__count++;
		}
	}
}
