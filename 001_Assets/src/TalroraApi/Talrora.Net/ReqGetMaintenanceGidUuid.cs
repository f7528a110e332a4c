/*
 * Builds a "get_maintenance_gid_uuid" request carrying gid and uuid strings. ToPostData passes
 * them through EscapeURL, and Pack appends them after the base values. Unpack reads them back in
 * that order and decodes byte arrays as UTF-8.
 */
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqGetMaintenanceGidUuid : ReqApiBase
	{
		public override string ApiName { get { return "get_maintenance_gid_uuid"; } }
		public override bool IsSync { get { return true; } }

		public string gid { get; set; }
		public string uuid { get; set; }

		public override bool IsValid()
		{
			if (!base.IsValid()) {
				return false;
			}


			return true;
		}

		public override string ToPostData()
		{
			StringBuilder value = new StringBuilder();
			value.Append(base.ToPostData());

			if (value.Length > 0) {
				value.Append("&");
			}

			value.Append("gid=" + EscapeURL(this.gid));
			// This pair always has its own leading ampersand, because the gid pair before it is
			// always written.
			value.Append("&uuid=" + EscapeURL(this.uuid));
			return value.ToString();
		}

		public override object[] Pack()
		{
			List<object> list = new List<object>();
			list.AddRange(base.Pack());

			list.Add(this.gid);
			list.Add(this.uuid);
			return list.ToArray();
		}

		public override void Unpack(object[] obj, ref int __count)
		{
			base.Unpack(obj, ref __count);

{
if (obj[__count] is byte[]) {
	int __tmp_count = __count;
	this.gid = System.Text.Encoding.UTF8.GetString(obj[__tmp_count] as byte[]);
}
else {
	// Any element that is not a byte array, null included, becomes an empty string instead of
	// failing.
	this.gid = string.Empty;
}
}
__count++;
{
if (obj[__count] is byte[]) {
	int __tmp_count = __count;
	this.uuid = System.Text.Encoding.UTF8.GetString(obj[__tmp_count] as byte[]);
}
else {
	this.uuid = string.Empty;
}
}
// The index advances in both branches, so each string field always consumes one slot.
__count++;
		}
	}
}
