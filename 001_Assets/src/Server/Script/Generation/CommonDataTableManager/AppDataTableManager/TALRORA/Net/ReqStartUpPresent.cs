namespace Talrora.Net
{
	/// <summary>
	/// start_up_present　API Request
	/// </summary>
	public class ReqStartUpPresent : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqStartUpPresent() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "start_up_present";
			}
		}
		
		public override bool IsSync
		{
			get
			{
				return true;
			}
		}
	    /// <summary>コード</summary> 
		public string present_code{ get; set;}

		public override bool IsValid ()
		{
			if ( ! base.IsValid() )
			{
				return false;
			}
			// present_code must pass IsValid_string after the base checks, or the request is
			// rejected.
			if ( ! IsValid_string( present_code, true ) )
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
			// The leading "&" is skipped when the base body is empty, giving "present_code=..."
			// alone.
			if ( sb.Length > 0 )
			{
				sb.Append( "&" );
			}
			sb.Append( "present_code=" + EscapeURL( this.present_code ) );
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
			// Single slot after the base fields; Unpack expects it at that index.
			li.Add( this.present_code );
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
			// Non-byte content becomes string.Empty, so present_code is never null after Unpack.
			if ( obj[__count] is byte[] )
			{
				this.present_code = System.Text.Encoding.UTF8.GetString( obj[__count++] as byte[] );
			}
			else
			{
				this.present_code = string.Empty;
				__count += 1;
			}
		}		
	}//end class
}
