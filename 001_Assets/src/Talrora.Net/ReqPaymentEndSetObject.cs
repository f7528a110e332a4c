/*
 * Builds the payment_end_set_object request: a template id, a signed grid index and a time value.
 * They are written after the base request's fields, as post text or a packed array, and read back
 * in that order.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Ionic.Zlib;

namespace Talrora.Net
{

	public class ReqPaymentEndSetObject : ReqApiBase
	{
		public ReqPaymentEndSetObject() : base()
		{
		}

		public override string ApiName { get { return "payment_end_set_object"; } }
		public override bool IsSync { get { return false; } }

		public uint item_template_id { get; set; }
		public int item_index_x_y { get; set; }
		public uint time { get; set; }
		public override bool IsValid()
		{
			if( !base.IsValid() ){ return false; }

			if( !IsValid_uint( this.item_template_id, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }
			// Like the two uint checks, this passes the full range of its type as the bounds.
			if( !IsValid_int( this.item_index_x_y, true, Int32.MinValue, Int32.MaxValue ) ){ return false; }
			if( !IsValid_uint( this.time, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }

			return true;
		}
		public override string ToPostData()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( base.ToPostData() );
			if( builder.Length > 0 ){ builder.Append("&");}
			// After empty base text, template 8 at index 15 with time 40 gives
			// "item_template_id=8&item_index_x_y=15&time=40".
			builder.Append( "item_template_id=" + item_template_id );
			builder.Append( "&item_index_x_y=" + item_index_x_y );
			builder.Append( "&time=" + time );
			return builder.ToString();
		}
		public override object[] Pack()
		{
			List<object> result = new List<object>();
			result.AddRange( base.Pack() );
			result.Add( item_template_id );
			result.Add( item_index_x_y );
			result.Add( time );
			return result.ToArray();
		}
		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			// Reads three slots in Pack's order, advancing __count past each.
			item_template_id = Convert.ToUInt32( obj[ __count++ ] );
			item_index_x_y = Convert.ToInt32( obj[ __count++ ] );
			time = Convert.ToUInt32( obj[ __count++ ] );
		}
	}

}
