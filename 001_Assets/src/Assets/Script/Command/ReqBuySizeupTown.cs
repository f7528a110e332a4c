/*
 * Defines the "buy_sizeup_town" request, which carries a size flag and a time. Both are checked
 * over the full UInt32 range after the base check. They are written and read in the same order
 * after the base's own data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqBuySizeupTown : ReqApiBase
	{
		public ReqBuySizeupTown()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "buy_sizeup_town"; }
		}

		public override bool IsSync
		{
			get { return false; }
		}

		// field list
		public UInt32 size_flag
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

			// size_flag valid. 
			if( !IsValid_uint( size_flag, true, ( UInt32 )0, UInt32.MaxValue ) )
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
				// With an empty base text, no separator is added and the result is like
				// "size_flag=1&time=100".
				sb.Append( "&" );
			}
			// size_flag
			sb.Append( "size_flag=" + size_flag );

			// time
			sb.Append( "&time=" + time );

			
			return sb.ToString();

		}

		public override object[] Pack()
		{
			List< object > data = new List< object >();

			data.AddRange( base.Pack() );
			
			// size_flag
			{
				data.Add( size_flag );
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
			
			// size_flag
			{
				// The index is shared with base.Unpack, so these two reads start right after the
				// base's slots.
				size_flag = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

			// time
			{
				time = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

		}
	}
}
