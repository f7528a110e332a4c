/*
 * Starts a minigame by sending one minigame id after the base request's fields, either as post
 * text or in a packed array. The request is marked sync.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Ionic.Zlib;

namespace Talrora.Net
{

	public class ReqMinigameStart : ReqApiBase
	{
		public ReqMinigameStart() : base()
		{
		}

		public override string ApiName { get { return "minigame_start"; } }
		public override bool IsSync { get { return true; } }

		public uint minigame_id { get; set; }
		public override bool IsValid()
		{
			if( !base.IsValid() ){ return false; }

			if( !IsValid_uint( this.minigame_id, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }

			return true;
		}
		public override string ToPostData()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( base.ToPostData() );
			if( builder.Length > 0 ){ builder.Append("&");}
			// The id is appended as decimal text without escaping, since it is a number.
			builder.Append( "minigame_id=" + minigame_id );
			return builder.ToString();
		}
		public override object[] Pack()
		{
			List<object> result = new List<object>();
			result.AddRange( base.Pack() );
			result.Add( minigame_id );
			return result.ToArray();
		}
		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			// Takes one slot for the id. A null slot gives 0, and a negative boxed integer makes
			// Convert throw.
			minigame_id = Convert.ToUInt32( obj[ __count++ ] );
		}
	}

}
