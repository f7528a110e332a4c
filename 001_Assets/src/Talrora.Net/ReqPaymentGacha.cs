/*
 * Builds the payment_gacha request, holding a gacha id and a first_payment_flag, written after the
 * base request's fields. first_payment_flag is the only field in this document checked against a
 * narrowed range.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Ionic.Zlib;

namespace Talrora.Net
{

	public class ReqPaymentGacha : ReqApiBase
	{
		public ReqPaymentGacha() : base()
		{
		}

		public override string ApiName { get { return "payment_gacha"; } }
		public override bool IsSync { get { return true; } }

		public uint gacha_id { get; set; }
		public uint first_payment_flag { get; set; }
		public override bool IsValid()
		{
			if( !base.IsValid() ){ return false; }

			if( !IsValid_uint( this.gacha_id, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }
			// The upper bound is 1, so only 0 and 1 pass this check. A value of 2 is passed to
			// IsValid_uint with a maximum of 1.
			if( !IsValid_uint( this.first_payment_flag, true, UInt32.MinValue, 1 ) ){ return false; }

			return true;
		}
		public override string ToPostData()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( base.ToPostData() );
			if( builder.Length > 0 ){ builder.Append("&");}
			builder.Append( "gacha_id=" + gacha_id );
			builder.Append( "&first_payment_flag=" + first_payment_flag );
			return builder.ToString();
		}
		public override object[] Pack()
		{
			List<object> result = new List<object>();
			result.AddRange( base.Pack() );
			result.Add( gacha_id );
			result.Add( first_payment_flag );
			return result.ToArray();
		}
		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			gacha_id = Convert.ToUInt32( obj[ __count++ ] );
			// No range is enforced when reading back, so a packed value of 2 is read as 2.
			first_payment_flag = Convert.ToUInt32( obj[ __count++ ] );
		}
	}

}
