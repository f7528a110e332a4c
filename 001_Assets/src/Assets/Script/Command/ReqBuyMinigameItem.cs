/*
 * Defines the "buy_minigame_item" request, which carries three unsigned values: an item template
 * id, a use count and an add count. IsValid runs the base check first and then checks each field
 * against the full UInt32 range. ToPostData and Pack each add the base's data first and then these
 * fields in a fixed order. Unpack reads them back in that same order, so any field added or moved
 * must change all three methods together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqBuyMinigameItem : ReqApiBase
	{
		public ReqBuyMinigameItem()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "buy_minigame_item"; }
		}

		public override bool IsSync
		{
			get { return false; }
		}

		// field list
		public UInt32 item_template_id
		{
			get;
			set;
		}

		public UInt32 use_count
		{
			get;
			set;
		}

		public UInt32 add_count
		{
			get;
			set;
		}

		public override bool IsValid()
		{
			if( !base.IsValid() )
			{
				return false;
			}

			// item_template_id valid. 
			if( !IsValid_uint( item_template_id, true, ( UInt32 )0, UInt32.MaxValue ) )
			{
				return false;
			}

			// use_count valid. 
			if( !IsValid_uint( use_count, true, ( UInt32 )0, UInt32.MaxValue ) )
			{
				return false;
			}

			// add_count valid. 
			if( !IsValid_uint( add_count, true, ( UInt32 )0, UInt32.MaxValue ) )
			{
				return false;
			}

			return true;
		}

		public override string ToPostData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append( base.ToPostData() );

			// doing it this way so we can easily copy the list of arguments.
			if( sb.Length > 0 )
			{
				// Added only when the base wrote something, so an empty base gives
				// "item_template_id=5&use_count=1&add_count=0" with no leading ampersand.
				sb.Append( "&" );
			}
			// item_template_id
			sb.Append( "item_template_id=" + item_template_id );

			// use_count
			sb.Append( "&use_count=" + use_count );

			// add_count
			sb.Append( "&add_count=" + add_count );

			
			return sb.ToString();

		}

		public override object[] Pack()
		{
			List< object > data = new List< object >();

			data.AddRange( base.Pack() );
			
			// item_template_id
			{
				data.Add( item_template_id );
			}

			// use_count
			{
				data.Add( use_count );
			}

			// add_count
			{
				data.Add( add_count );
			}

			return data.ToArray();
		}

		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			
			// item_template_id
			{
				// Reads from the shared index that base.Unpack left and moves it one slot per
				// field. Convert.ToUInt32 throws for a negative or too-large number and gives 0
				// for a null slot.
				item_template_id = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

			// use_count
			{
				use_count = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

			// add_count
			{
				add_count = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

		}
	}
}
