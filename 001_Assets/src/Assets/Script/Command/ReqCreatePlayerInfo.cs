/*
 * Defines the "create_player_info" request, which has IsSync true and sends a player name and an
 * invite code. Both are URL-escaped into post data and packed after the base's data. Unpack
 * decodes them back in that order from UTF-8 byte arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqCreatePlayerInfo : ReqApiBase
	{
		public ReqCreatePlayerInfo()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "create_player_info"; }
		}

		public override bool IsSync
		{
			get { return true; }
		}

		// field list
		public string player_name
		{
			get;
			set;
		}

		public string invite_code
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

			// player_name valid. 
			if( !IsValid_string( player_name, true ) )
			{
				// Only player_name is checked; invite_code is not checked.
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
				// Added only when the base text is non-empty, so with an empty base the result
				// starts with "player_name=".
				sb.Append( "&" );
			}
			// player_name
			sb.Append( "player_name=" + EscapeURL( player_name ) );

			// invite_code
			sb.Append( "&invite_code=" + EscapeURL( invite_code ) );

			
			return sb.ToString();

		}

		public override object[] Pack()
		{
			List< object > data = new List< object >();

			data.AddRange( base.Pack() );
			
			// player_name
			{
				data.Add( player_name );
			}

			// invite_code
			{
				data.Add( invite_code );
			}

			return data.ToArray();
		}

		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			
			// player_name
			{
				// A non-byte[] slot, including null, gives string.Empty and moves the index one
				// place, so invite_code stays aligned.
				if( obj[ __count ] is byte[] )
				{
					player_name = System.Text.Encoding.UTF8.GetString( obj[ __count++ ] as byte[] );
				}
				else
				{
					player_name = string.Empty;
					__count++;
				}
			}

			// invite_code
			{
				if( obj[ __count ] is byte[] )
				{
					invite_code = System.Text.Encoding.UTF8.GetString( obj[ __count++ ] as byte[] );
				}
				else
				{
					invite_code = string.Empty;
					__count++;
				}
			}

		}
	}
}
