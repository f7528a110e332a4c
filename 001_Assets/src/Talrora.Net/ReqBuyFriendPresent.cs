/*
 * Friend-present purchase, sent synchronously to "buy_friend_present", with the target player ID
 * and the item template ID after the base fields. Because IsSync is true, a network failure stops
 * requests and shows the error dialog, or the resend prompt when IsRetry is set. It does not just
 * call back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace Talrora.Net{
	public class ReqBuyFriendPresent : ReqApiBase
	{
		public ReqBuyFriendPresent() : base()
		{
		}

		// コマンド名の選択
		public override string ApiName
		{
			get
			{
				return "buy_friend_present";
			}
		}
		
		//　同期処理
		public override bool IsSync
		{
			get
			{
				return true;
			}
		}
		
		// 送る相手のID
		public uint target_player_id
		{
			get;
			set;
		}
		
		// 送るアイテムのアイテムテンプレートID
		public uint item_template_id
		{
			get;
			set;
		}
		
		public override bool IsValid()
		{
			if (!base.IsValid())
			{
				return false;
			}
			// target_player_id is separate from the base player_id, which Connect always sets from
			// CurrentPlayerID.
			if (!IsValid_uint(this.target_player_id, true, 0, 4294967295U))
			{
				return false;
			}
			if (!IsValid_uint(this.item_template_id, true, 0, 4294967295U))
			{
				return false;
			}
			return true;
		}
		
		public override string ToPostData()
		{
			StringBuilder sb = new StringBuilder();
			
			sb.Append(base.ToPostData());
			if (sb.Length > 0)
			{
				sb.Append("&");
			}
			// The result continues the base data, for example
			// "…&os_version_id=0&target_player_id=77&item_template_id=5".
			sb.Append("target_player_id=" + this.target_player_id);
			sb.Append("&item_template_id=" + this.item_template_id);
			return sb.ToString();
		}
		
		public override object[] Pack()
		{
			List<object> retList = new List<object>();
			
			retList.AddRange(base.Pack());
			retList.Add(this.target_player_id);
			retList.Add(this.item_template_id);
			return retList.ToArray();
		}
		
		public override void Unpack(object[] obj, ref int __count)
		{
			// The target ID comes before the item template ID, matching Pack.
			base.Unpack(obj, ref __count);
			this.target_player_id = Convert.ToUInt32(obj[__count++]);
			this.item_template_id = Convert.ToUInt32(obj[__count++]);
		}
	}
}
