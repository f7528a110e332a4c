/*
 * Defines the "create_new_uuid" request, which has IsSync true and two string fields, udid and
 * uuid. Both are URL-escaped into post data and packed after the base's data. Unpack decodes them
 * in the same order from UTF-8 byte arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqCreateNewUuid : ReqApiBase
	{
		public ReqCreateNewUuid()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "create_new_uuid"; }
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

			// uuid valid. 
			if( !IsValid_string( uuid, true ) )
			{
				// Only uuid is checked here; udid is sent as given.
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

			// uuid
			sb.Append( "&uuid=" + EscapeURL( uuid ) );

			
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

			// uuid
			{
				data.Add( uuid );
			}

			return data.ToArray();
		}

		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			
			// udid
			{
				// Only a byte[] is decoded as UTF-8. Any other slot sets string.Empty and still
				// moves the index, so uuid is read from the next slot.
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
