/*
 * Builds the payment_decoration request with four unsigned values: template id, new decoration id,
 * previous decoration id and time. They are written after the base request's fields, as post text
 * or as a packed array, in one shared order. The request is not marked sync.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Ionic.Zlib;

namespace Talrora.Net
{

	public class ReqPaymentDecoration : ReqApiBase
	{
		public ReqPaymentDecoration() : base()
		{
		}

		public override string ApiName { get { return "payment_decoration"; } }
		public override bool IsSync { get { return false; } }

		public uint item_template_id { get; set; }
		public uint decoration_id { get; set; }
		public uint old_decoration_id { get; set; }
		public uint time { get; set; }
		public override bool IsValid()
		{
			if( !base.IsValid() ){ return false; }

			if( !IsValid_uint( this.item_template_id, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }
			// decoration_id and old_decoration_id are checked the same way, each against the full
			// uint range.
			if( !IsValid_uint( this.decoration_id, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }
			if( !IsValid_uint( this.old_decoration_id, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }
			if( !IsValid_uint( this.time, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }

			return true;
		}
		public override string ToPostData()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( base.ToPostData() );
			if( builder.Length > 0 ){ builder.Append("&");}
			builder.Append( "item_template_id=" + item_template_id );
			// The new decoration id goes before the old one. For ids 5 and 2 after the template
			// part, the text contains "&decoration_id=5&old_decoration_id=2".
			builder.Append( "&decoration_id=" + decoration_id );
			builder.Append( "&old_decoration_id=" + old_decoration_id );
			builder.Append( "&time=" + time );
			return builder.ToString();
		}
		public override object[] Pack()
		{
			List<object> result = new List<object>();
			result.AddRange( base.Pack() );
			result.Add( item_template_id );
			result.Add( decoration_id );
			result.Add( old_decoration_id );
			result.Add( time );
			return result.ToArray();
		}
		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			item_template_id = Convert.ToUInt32( obj[ __count++ ] );
			// Both decoration ids are uint, so reading them in the wrong order would not throw; it
			// would just swap them. This order must match Pack.
			decoration_id = Convert.ToUInt32( obj[ __count++ ] );
			old_decoration_id = Convert.ToUInt32( obj[ __count++ ] );
			time = Convert.ToUInt32( obj[ __count++ ] );
		}
	}

}
