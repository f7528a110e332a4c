/*
 * Builds the payment_friend_present request, naming a target player id and a template id. The two
 * follow the base request's fields in post text and in the packed array. The request is marked
 * sync.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Ionic.Zlib;

namespace Talrora.Net
{

	public class ReqPaymentFriendPresent : ReqApiBase
	{
		public ReqPaymentFriendPresent() : base()
		{
		}

		public override string ApiName { get { return "payment_friend_present"; } }
		public override bool IsSync { get { return true; } }

		public uint target_player_id { get; set; }
		public uint item_template_id { get; set; }
		public override bool IsValid()
		{
			if( !base.IsValid() ){ return false; }

			// Both ids are checked against the full uint range.
			if( !IsValid_uint( this.target_player_id, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }
			if( !IsValid_uint( this.item_template_id, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }

			return true;
		}
		public override string ToPostData()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( base.ToPostData() );
			if( builder.Length > 0 ){ builder.Append("&");}
			// For target 42 and template 9 after empty base text, the result is
			// "target_player_id=42&item_template_id=9".
			builder.Append( "target_player_id=" + target_player_id );
			builder.Append( "&item_template_id=" + item_template_id );
			return builder.ToString();
		}
		public override object[] Pack()
		{
			List<object> result = new List<object>();
			result.AddRange( base.Pack() );
			result.Add( target_player_id );
			result.Add( item_template_id );
			return result.ToArray();
		}
		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			// The target player id comes before the template id, matching Pack. Both are uint, so
			// a swapped order would not throw.
			target_player_id = Convert.ToUInt32( obj[ __count++ ] );
			item_template_id = Convert.ToUInt32( obj[ __count++ ] );
		}
	}

}
