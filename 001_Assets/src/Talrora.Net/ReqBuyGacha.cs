/*
 * Gacha purchase, sent synchronously to "buy_gacha", with one extra gacha ID field after the base
 * fields. As a sync request, a network failure shows the error dialog or the resend prompt before
 * the callback runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace Talrora.Net{
	public class ReqBuyGacha : ReqApiBase
	{
		public ReqBuyGacha() : base()
		{
		}

		// コマンド名の選択
		public override string ApiName
		{
			get
			{
				return "buy_gacha";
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
		
		// ガチャID
		public uint gacha_id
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
			if (!IsValid_uint(this.gacha_id, true, 0, 4294967295U))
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
			// This appends "gacha_id=…" after the separator, for example
			// "…&os_version_id=0&gacha_id=3".
			sb.Append("gacha_id=" + this.gacha_id);
			return sb.ToString();
		}
		
		public override object[] Pack()
		{
			List<object> retList = new List<object>();
			
			retList.AddRange(base.Pack());
			retList.Add(this.gacha_id);
			return retList.ToArray();
		}
		
		public override void Unpack(object[] obj, ref int __count)
		{
			base.Unpack(obj, ref __count);
			// The gacha ID is the last value, read after the base fields as Pack placed it.
			this.gacha_id = Convert.ToUInt32(obj[__count++]);
		}
	}
}
