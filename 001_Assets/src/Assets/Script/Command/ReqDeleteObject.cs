/*
 * Defines the "delete_object" request, which sends an item template id, a signed item_index_x_y
 * and a time. IsValid checks each field over its type's full range after the base check.
 * ToPostData and Pack add the fields after the base's data in a fixed order. Unpack reads them in
 * that same order from the shared index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqDeleteObject : ReqApiBase
	{
		public ReqDeleteObject()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "delete_object"; }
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
				// Skipped when the base text is empty, giving e.g.
				// "item_template_id=7&item_index_x_y=12&time=100".
				sb.Append( "&" );
			}
			// item_template_id
			sb.Append( "item_template_id=" + item_template_id );

			// item_index_x_y
			sb.Append( "&item_index_x_y=" + item_index_x_y );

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
				// This slot is read as Int32, to match the Int32 that Pack stored. A value outside
				// that range makes Convert.ToInt32 throw.
				item_index_x_y = System.Convert.ToInt32( obj[ __count++ ] );
    			
			}

			// time
			{
				time = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

		}
	}
}
