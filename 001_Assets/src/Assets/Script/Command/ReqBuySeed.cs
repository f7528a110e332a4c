/*
 * Defines the "buy_seed" request: an item template id, a signed item_index_x_y, a seed id, an
 * exchange flag and a time. IsValid runs the base check and then a bounds check for each field.
 * Only exchange_flag gets a narrow range; the others span their whole type. ToPostData, Pack and
 * Unpack all put the base's data first and then these five fields in the same order. Unpack relies
 * on that order to read each slot correctly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqBuySeed : ReqApiBase
	{
		public ReqBuySeed()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "buy_seed"; }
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

		public Int32 item_index_x_y
		{
			get;
			set;
		}

		public UInt32 seed_id
		{
			get;
			set;
		}

		public UInt32 exchange_flag
		{
			get;
			set;
		}

		public UInt32 time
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

			// item_index_x_y valid. 
			if( !IsValid_int( item_index_x_y, true, ( Int32 )Int32.MinValue, Int32.MaxValue ) )
			{
				return false;
			}

			// seed_id valid. 
			if( !IsValid_uint( seed_id, true, ( UInt32 )0, UInt32.MaxValue ) )
			{
				return false;
			}

			// exchange_flag valid. 
			if( !IsValid_uint( exchange_flag, true, ( UInt32 )0, ( UInt32 )1 ) )
			{
				// exchange_flag is given bounds 0 and 1, unlike the other fields, so it is checked
				// as a flag.
				return false;
			}

			// time valid. 
			if( !IsValid_uint( time, true, ( UInt32 )0, UInt32.MaxValue ) )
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
				// Added only after non-empty base text, e.g.
				// "item_template_id=3&item_index_x_y=40&seed_id=9&exchange_flag=1&time=100" when
				// the base is empty.
				sb.Append( "&" );
			}
			// item_template_id
			sb.Append( "item_template_id=" + item_template_id );

			// item_index_x_y
			sb.Append( "&item_index_x_y=" + item_index_x_y );

			// seed_id
			sb.Append( "&seed_id=" + seed_id );

			// exchange_flag
			sb.Append( "&exchange_flag=" + exchange_flag );

			// time
			sb.Append( "&time=" + time );

			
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

			// item_index_x_y
			{
				data.Add( item_index_x_y );
			}

			// seed_id
			{
				data.Add( seed_id );
			}

			// exchange_flag
			{
				data.Add( exchange_flag );
			}

			// time
			{
				data.Add( time );
			}

			return data.ToArray();
		}

		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			
			// item_template_id
			{
				item_template_id = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

			// item_index_x_y
			{
				item_index_x_y = System.Convert.ToInt32( obj[ __count++ ] );
    			
			}

			// seed_id
			{
				seed_id = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

			// exchange_flag
			{
				// The fields are read in Pack's order after the base's slots; a null slot converts
				// to 0 and a negative number throws.
				exchange_flag = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

			// time
			{
				time = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

		}
	}
}
