/*
 * Reports the end of a minigame with four unsigned values: minigame id, rank, score and an added
 * grow count. They follow the base request's fields in post text and in the packed array, always
 * in that order. The request is marked sync.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Ionic.Zlib;

namespace Talrora.Net
{

	public class ReqMinigameEnd : ReqApiBase
	{
		public ReqMinigameEnd() : base()
		{
		}

		public override string ApiName { get { return "minigame_end"; } }
		public override bool IsSync { get { return true; } }

		public uint minigame_id { get; set; }
		public uint rank { get; set; }
		public uint score { get; set; }
		public uint add_grow_count { get; set; }
		public override bool IsValid()
		{
			if( !base.IsValid() ){ return false; }

			// All four checks pass the full uint range as their bounds.
			if( !IsValid_uint( this.minigame_id, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }
			if( !IsValid_uint( this.rank, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }
			if( !IsValid_uint( this.score, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }
			if( !IsValid_uint( this.add_grow_count, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }

			return true;
		}
		public override string ToPostData()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( base.ToPostData() );
			// For minigame 3, rank 1, score 950 and grow count 2 after empty base text, the result
			// is "minigame_id=3&rank=1&score=950&add_grow_count=2".
			if( builder.Length > 0 ){ builder.Append("&");}
			builder.Append( "minigame_id=" + minigame_id );
			builder.Append( "&rank=" + rank );
			builder.Append( "&score=" + score );
			builder.Append( "&add_grow_count=" + add_grow_count );
			return builder.ToString();
		}
		public override object[] Pack()
		{
			List<object> result = new List<object>();
			result.AddRange( base.Pack() );
			result.Add( minigame_id );
			result.Add( rank );
			result.Add( score );
			result.Add( add_grow_count );
			return result.ToArray();
		}
		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			// The read order must stay minigame_id, rank, score, add_grow_count, matching Pack.
			// Swapping two lines would silently exchange values, because all four are uint.
			minigame_id = Convert.ToUInt32( obj[ __count++ ] );
			rank = Convert.ToUInt32( obj[ __count++ ] );
			score = Convert.ToUInt32( obj[ __count++ ] );
			add_grow_count = Convert.ToUInt32( obj[ __count++ ] );
		}
	}

}
