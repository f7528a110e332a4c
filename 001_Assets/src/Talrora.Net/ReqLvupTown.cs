/*
 * Sends the lvup_town request, which carries a single time value after the base request's fields,
 * as post text or as a packed array.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Ionic.Zlib;

namespace Talrora.Net
{

	public class ReqLvupTown : ReqApiBase
	{
		public ReqLvupTown() : base()
		{
		}

		public override string ApiName { get { return "lvup_town"; } }
		public override bool IsSync { get { return false; } }

		public uint time { get; set; }
		public override bool IsValid()
		{
			if( !base.IsValid() ){ return false; }

			if( !IsValid_uint( this.time, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }

			return true;
		}
		public override string ToPostData()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( base.ToPostData() );
			// With empty base text and time 300, the result is just "time=300".
			if( builder.Length > 0 ){ builder.Append("&");}
			builder.Append( "time=" + time );
			return builder.ToString();
		}
		public override object[] Pack()
		{
			List<object> result = new List<object>();
			result.AddRange( base.Pack() );
			result.Add( time );
			return result.ToArray();
		}
		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			// Consumes exactly one slot after the base fields, mirroring the single Add in Pack.
			time = Convert.ToUInt32( obj[ __count++ ] );
		}
	}

}
