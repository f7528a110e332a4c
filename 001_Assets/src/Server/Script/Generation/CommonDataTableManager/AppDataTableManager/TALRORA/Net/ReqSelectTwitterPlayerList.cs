namespace Talrora.Net
{
	/// <summary>
	/// select_twitter_player_list　API Request
	/// </summary>
	public class ReqSelectTwitterPlayerList : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqSelectTwitterPlayerList() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "select_twitter_player_list";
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
		public string twitter_ids{ get; set;}

		/// <summary>
		/// base.IsValid gates the whole request; twitter_ids is only checked once it passes.
		/// </summary>
		public override bool IsValid ()
		{
			if ( ! base.IsValid() )
			{
				return false;
			}
			if ( ! IsValid_string( twitter_ids, true ) )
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
			// Added only when the base wrote something; otherwise twitter_ids would follow a stray
			// leading "&".
			if ( sb.Length > 0 )
			{
				sb.Append( "&" );
			}
			sb.Append( "twitter_ids=" + EscapeURL( this.twitter_ids ) );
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
			// The order of Pack and Unpack is the wire contract: base fields first, then
			// twitter_ids.
			li.Add( this.twitter_ids );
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
			// A slot that is not a byte array leaves twitter_ids empty, not null, and the index is
			// still advanced past it.
			if ( obj[__count] is byte[] )
			{
				this.twitter_ids = System.Text.Encoding.UTF8.GetString( obj[__count++] as byte[] );
			}
			else
			{
				this.twitter_ids = string.Empty;
				__count += 1;
			}
		}		
	}//end class
}
