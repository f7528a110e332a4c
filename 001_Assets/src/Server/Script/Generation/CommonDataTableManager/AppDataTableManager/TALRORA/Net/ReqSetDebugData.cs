/*
 * Builds the set_debug_data request, which carries three free text fields and is marked not
 * synchronous. ToPostData and Pack both emit the base class's fields first and then text_0, text_1
 * and text_2 in that order, and Unpack reads an object array back in the same order. If a field is
 * added or moved, all three methods must change together.
 */
namespace Talrora.Net
{
	/// <summary>
	/// set_debug_data　API Request
	/// </summary>
	public class ReqSetDebugData : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqSetDebugData() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "set_debug_data";
			}
		}
		
		public override bool IsSync
		{
			get
			{
				return false;
			}
		}
	    /// <summary>文字列0</summary> 
		public string text_0{ get; set;}
	    /// <summary>文字列1</summary> 
		public string text_1{ get; set;}
	    /// <summary>文字列2</summary> 
		public string text_2{ get; set;}

		public override bool IsValid ()
		{
			if ( ! base.IsValid() )
			{
				return false;
			}
			// Only text_0 is checked after the base checks; text_1 and text_2 pass through
			// unchecked.
			if ( ! IsValid_string( text_0, true ) )
			{
				return false;
			}
			return true;			
		}
		
		/// <summary>
		/// POSTするデータに変換する.
		/// </summary>
		/// <returns>
		/// POSTするデータ.
		/// </returns>
		public override string ToPostData()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append( base.ToPostData() );
			// The separator is added only when the base wrote something. A base of "a=1" gives
			// "a=1&text_0=...", while an empty base gives a string that starts with "text_0=".
			if ( sb.Length > 0 )
			{
				sb.Append( "&" );
			}
			sb.Append( "text_0=" + EscapeURL( this.text_0 ) );
			sb.Append( "&text_1=" + EscapeURL( this.text_1 ) );
			sb.Append( "&text_2=" + EscapeURL( this.text_2 ) );
			return sb.ToString();
		}
		
		/// <summary>
		/// パックする.
		/// </summary>
		/// <returns>
		/// The pack.
		/// </returns>
		public override object[] Pack ()
		{
			System.Collections.Generic.List<object> li = new System.Collections.Generic.List<object>();
			li.AddRange( (object[])base.Pack() );
			li.Add( this.text_0 );
			li.Add( this.text_1 );
			li.Add( this.text_2 );
			return li.ToArray();
		}

		/// <summary>
		/// パックを解除する.
		/// </summary>
		/// <param name='obj'>
		/// obj.
		/// </param>
		/// <param name='__count'>
		/// __count.
		/// </param>
		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			// A byte[] entry is decoded as UTF-8. Any other entry, null included, leaves an empty
			// string but still moves __count on by one, so the next field stays aligned.
			if ( obj[__count] is byte[] )
			{
				this.text_0 = System.Text.Encoding.UTF8.GetString( obj[__count++] as byte[] );
			}
			else
			{
				this.text_0 = string.Empty;
				__count += 1;
			}
			if ( obj[__count] is byte[] )
			{
				this.text_1 = System.Text.Encoding.UTF8.GetString( obj[__count++] as byte[] );
			}
			else
			{
				this.text_1 = string.Empty;
				__count += 1;
			}
			if ( obj[__count] is byte[] )
			{
				this.text_2 = System.Text.Encoding.UTF8.GetString( obj[__count++] as byte[] );
			}
			else
			{
				this.text_2 = string.Empty;
				__count += 1;
			}
		}		
	}//end class
}
