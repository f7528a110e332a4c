namespace Talrora.Net
{
	/// <summary>
	/// update_twitter　API Request
	/// </summary>
	public class ReqUpdateTwitter : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqUpdateTwitter() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "update_twitter";
			}
		}
		
		public override bool IsSync
		{
			get
			{
				return true;
			}
		}
	    /// <summary>twitterID</summary> 
		public string twitter_id{ get; set;}

		public override bool IsValid ()
		{
			if ( ! base.IsValid() )
			{
				return false;
			}
			// twitter_id must satisfy IsValid_string, or the request is invalid.
			if ( ! IsValid_string( twitter_id, true ) )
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
			// No "&" is prefixed when the base body is empty.
			if ( sb.Length > 0 )
			{
				sb.Append( "&" );
			}
			sb.Append( "twitter_id=" + EscapeURL( this.twitter_id ) );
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
			// Single slot, read back by Unpack at the index left by base.Unpack.
			li.Add( this.twitter_id );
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
			// A null or non-byte slot yields an empty twitter_id and still advances the index by
			// one, so trailing data stays aligned.
			if ( obj[__count] is byte[] )
			{
				this.twitter_id = System.Text.Encoding.UTF8.GetString( obj[__count++] as byte[] );
			}
			else
			{
				this.twitter_id = string.Empty;
				__count += 1;
			}
		}		
	}//end class
}
