/*
 * Defines the "change_decoration" request, which sends an item template id, a new decoration id,
 * the old decoration id and a time. All four are unsigned and checked over their full range after
 * the base check. ToPostData and Pack add them after the base's data in one fixed order. Unpack
 * walks the same order with the shared index, so Pack and Unpack must be changed together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqChangeDecoration : ReqApiBase
	{
		public ReqChangeDecoration()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "change_decoration"; }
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

		public UInt32 decoration_id
		{
			get;
			set;
		}

		public UInt32 old_decoration_id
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

			// decoration_id valid. 
			if( !IsValid_uint( decoration_id, true, ( UInt32 )0, UInt32.MaxValue ) )
			{
				return false;
			}

			// old_decoration_id valid. 
			if( !IsValid_uint( old_decoration_id, true, ( UInt32 )0, UInt32.MaxValue ) )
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
				// Added only when the base wrote text, e.g.
				// "item_template_id=2&decoration_id=5&old_decoration_id=4&time=100" when the base
				// is empty.
				sb.Append( "&" );
			}
			// item_template_id
			sb.Append( "item_template_id=" + item_template_id );

			// decoration_id
			sb.Append( "&decoration_id=" + decoration_id );

			// old_decoration_id
			sb.Append( "&old_decoration_id=" + old_decoration_id );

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

			// decoration_id
			{
				data.Add( decoration_id );
			}

			// old_decoration_id
			{
				data.Add( old_decoration_id );
			}

			// time
			{
				data.Add( time );
			}

			return data.ToArray();
		}

		/// <summary>
		/// The base reads its slots first and moves __count forward; this override then takes
		/// exactly four more.
		/// </summary>
		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			
			// item_template_id
			{
				item_template_id = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

			// decoration_id
			{
				// A null slot converts to 0; a negative or too-large value makes Convert.ToUInt32
				// throw.
				decoration_id = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

			// old_decoration_id
			{
				old_decoration_id = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

			// time
			{
				time = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

		}
	}
}
