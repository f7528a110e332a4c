/*
 * Builds a "get_friend_house_list" request keyed by a target player id. ToPostData turns it into
 * form data and Pack into an object array, and Unpack restores it from such an array.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqGetFriendHouseList : ReqApiBase
	{
		public override string ApiName { get { return "get_friend_house_list"; } }
		public override bool IsSync { get { return true; } }

		public uint target_player_id { get; set; }

		public override bool IsValid()
		{
			if (!base.IsValid()) {
				return false;
			}

			if (!IsValid_uint(this.target_player_id, true, 0, uint.MaxValue)) { return false; }

			return true;
		}

		public override string ToPostData()
		{
			StringBuilder value = new StringBuilder();
			value.Append(base.ToPostData());

			// Skipping the separator on an empty base avoids a leading ampersand.
			if (value.Length > 0) {
				value.Append("&");
			}

			value.Append("target_player_id=" + this.target_player_id);
			return value.ToString();
		}

		public override object[] Pack()
		{
			List<object> list = new List<object>();
			list.AddRange(base.Pack());

			list.Add(this.target_player_id);
			return list.ToArray();
		}

		public override void Unpack(object[] obj, ref int __count)
		{
			// Base fields are read first because Pack appends target_player_id after the base
			// values, so both methods must keep the same order.
			base.Unpack(obj, ref __count);

{
int __tmp_count = __count;
	this.target_player_id = Convert.ToUInt32(obj[__tmp_count]);
}
__count++;
		}
	}
}
