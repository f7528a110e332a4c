/*
 * Defines the "check_present_code" request, which has IsSync true and carries a single
 * present_code string. It is checked, escaped into post data, packed after the base's data, and
 * read back from UTF-8 bytes at the shared index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqCheckPresentCode : ReqApiBase
	{
		public ReqCheckPresentCode()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "check_present_code"; }
		}

		public override bool IsSync
		{
			get { return true; }
		}

		// field list
		public string present_code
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

			// present_code valid. 
			if( !IsValid_string( present_code, true ) )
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
				// With an empty base text, no separator is added and the result starts with
				// "present_code=".
				sb.Append( "&" );
			}
			// present_code
			sb.Append( "present_code=" + EscapeURL( present_code ) );

			
			return sb.ToString();

		}

		public override object[] Pack()
		{
			List< object > data = new List< object >();

			data.AddRange( base.Pack() );
			
			// present_code
			{
				data.Add( present_code );
			}

			return data.ToArray();
		}

		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			
			// present_code
			{
				// A slot that is not a byte array, including null, leaves present_code empty and
				// still moves the index one place.
				if( obj[ __count ] is byte[] )
				{
					present_code = System.Text.Encoding.UTF8.GetString( obj[ __count++ ] as byte[] );
				}
				else
				{
					present_code = string.Empty;
					__count++;
				}
			}

		}
	}
}
