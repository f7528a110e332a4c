/*
 * Defines the "check_player_udid" request, which has IsSync true and one string field, udid. udid
 * is checked, URL-escaped into post data, packed after the base's data, and decoded back from
 * UTF-8 bytes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqCheckPlayerUdid : ReqApiBase
	{
		public ReqCheckPlayerUdid()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "check_player_udid"; }
		}

		public override bool IsSync
		{
			get { return true; }
		}

		// field list
		public string udid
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

			// udid valid. 
			if( !IsValid_string( udid, true ) )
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
				sb.Append( "&" );
			}
			// udid
			sb.Append( "udid=" + EscapeURL( udid ) );

			
			return sb.ToString();

		}

		public override object[] Pack()
		{
			List< object > data = new List< object >();

			data.AddRange( base.Pack() );
			
			// udid
			{
				data.Add( udid );
			}

			return data.ToArray();
		}

		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			
			// udid
			{
				// Only a byte[] is decoded. Anything else sets string.Empty and skips the slot.
				if( obj[ __count ] is byte[] )
				{
					udid = System.Text.Encoding.UTF8.GetString( obj[ __count++ ] as byte[] );
				}
				else
				{
					udid = string.Empty;
					__count++;
				}
			}

		}
	}
}
