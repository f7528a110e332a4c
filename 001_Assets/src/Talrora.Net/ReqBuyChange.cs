/*
 * Buy-change request, sent asynchronously to "buy_change". It carries an item template ID and a
 * time value after the base fields, and the POST data, Pack and Unpack keep them in that order.
 * With IsSync false, a network failure calls back immediately without showing a dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace Talrora.Net{
	public class ReqBuyChange : ReqApiBase
	{
		public ReqBuyChange() : base()
		{
		}

		// コマンド名の選択
		public override string ApiName
		{
			get
			{
				return "buy_change";
			}
		}
		
		//　同期処理
		public override bool IsSync
		{
			get
			{
				return false;
			}
		}
		
		// マッチングアイテムテンプレートID
		public uint item_template_id
		{
			get;
			set;
		}
		
		// MySQLの現在時刻 unsignedで30亿以下は回避
		public uint time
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
			if (!IsValid_uint(this.item_template_id, true, 0, 4294967295U))
			{
				return false;
			}
			if (!IsValid_uint(this.time, true, 0, 4294967295U))
			{
				return false;
			}
			return true;
		}
		
		public override string ToPostData()
		{
			StringBuilder sb = new StringBuilder();
			
			sb.Append(base.ToPostData());
			// The base data is never empty, so "&" always separates it from item_template_id.
			if (sb.Length > 0)
			{
				sb.Append("&");
			}
			sb.Append("item_template_id=" + this.item_template_id);
			sb.Append("&time=" + this.time);
			return sb.ToString();
		}
		
		public override object[] Pack()
		{
			List<object> retList = new List<object>();
			
			retList.AddRange(base.Pack());
			retList.Add(this.item_template_id);
			retList.Add(this.time);
			return retList.ToArray();
		}
		
		public override void Unpack(object[] obj, ref int __count)
		{
			base.Unpack(obj, ref __count);
			// These reads must match Pack's order, so any new field has to be added at the same
			// position in both.
			this.item_template_id = Convert.ToUInt32(obj[__count++]);
			this.time = Convert.ToUInt32(obj[__count++]);
		}
	}
}
