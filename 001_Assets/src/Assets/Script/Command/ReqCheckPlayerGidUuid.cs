/*
 * Defines the "check_player_gid_uuid" request, which sends gid and uuid as escaped strings, with
 * IsSync true. Pack stores them after the base's data. Unpack reads them back in that order from
 * UTF-8 byte arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqCheckPlayerGidUuid : ReqApiBase
	{
		public ReqCheckPlayerGidUuid()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "check_player_gid_uuid"; }
		}

		public override bool IsSync
		{
			get { return true; }
		}

		// field list
		public string gid
		{
			get;
			set;
		}

		public string uuid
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

			// Validity rests only on base.IsValid; gid and uuid are not checked.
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
			// gid
			sb.Append( "gid=" + EscapeURL( gid ) );

			// uuid
			sb.Append( "&uuid=" + EscapeURL( uuid ) );

			
			return sb.ToString();

		}

		public override object[] Pack()
		{
			List< object > data = new List< object >();

			data.AddRange( base.Pack() );
			
			// gid
			{
				data.Add( gid );
			}

			// uuid
			{
				data.Add( uuid );
			}

			return data.ToArray();
		}

		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			
			// gid
			{
				// A non-byte[] slot, including null, gives string.Empty but still uses up one
				// slot, so uuid is read from the next index.
				if( obj[ __count ] is byte[] )
				{
					gid = System.Text.Encoding.UTF8.GetString( obj[ __count++ ] as byte[] );
				}
				else
				{
					gid = string.Empty;
					__count++;
				}
			}

			// uuid
			{
				if( obj[ __count ] is byte[] )
				{
					uuid = System.Text.Encoding.UTF8.GetString( obj[ __count++ ] as byte[] );
				}
				else
				{
					uuid = string.Empty;
					__count++;
				}
			}

		}
	}
}
