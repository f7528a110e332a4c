/*
 * Builds the login_player_udid request from three strings: udid, language and device. The request
 * can be written out as URL-encoded post text, or packed into an object array and read back from
 * one. Each form writes the base request's fields first and this type's fields after them, in the
 * order udid, language, device. Pack and Unpack must keep that same order, or the fields will be
 * read into the wrong properties.
 */
using System.Text;
using System.Collections.Generic;
using Ionic.Zlib;

namespace Talrora.Net
{
	public class ReqLoginPlayerUdid : ReqApiBase
	{
		public ReqLoginPlayerUdid() : base()
		{
		}

		public override string ApiName { get { return "login_player_udid"; } }
		public override bool IsSync { get { return true; } }

		public string udid { get; set; }
		public string language { get; set; }
		public string device { get; set; }
		public override bool IsValid()
		{
			if( !base.IsValid() ){ return false; }

			if( !IsValid_string( this.udid, true ) ){ return false; }

			return true;
		}
		/// <summary>
		/// The "&amp;" is added only when the base wrote something. With an empty base the text
		/// starts directly with "udid=...", not with "&amp;".
		/// </summary>
		public override string ToPostData()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( base.ToPostData() );
			if( builder.Length > 0 ){ builder.Append("&");}
			builder.Append( "udid=" + EscapeURL( udid ) );
			builder.Append( "&language=" + EscapeURL( language ) );
			builder.Append( "&device=" + EscapeURL( device ) );
			return builder.ToString();
		}
		public override object[] Pack()
		{
			List<object> result = new List<object>();
			result.AddRange( base.Pack() );
			result.Add( udid );
			result.Add( language );
			result.Add( device );
			return result.ToArray();
		}
		/// <summary>
		/// Reads three entries starting at __count, after the base has advanced it. An entry that
		/// is not a byte[] (null included) gives an empty string but still moves __count on by one.
		/// That keeps language and device aligned with their slots.
		/// </summary>
		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			if( obj[ __count ] is byte[] ){
				udid = System.Text.Encoding.UTF8.GetString( obj[ __count++ ] as byte[] ); ;
			}else{
				udid = string.Empty;
				__count ++;
			}
			if( obj[ __count ] is byte[] ){
				language = System.Text.Encoding.UTF8.GetString( obj[ __count++ ] as byte[] ); ;
			}else{
				language = string.Empty;
				__count ++;
			}
			if( obj[ __count ] is byte[] ){
				device = System.Text.Encoding.UTF8.GetString( obj[ __count++ ] as byte[] ); ;
			}else{
				device = string.Empty;
				__count ++;
			}
		}
	}

}
