namespace Talrora.Net
{
	/// <summary>
	/// select_facebook_player_list　API Request
	/// </summary>
	public class ReqSelectFacebookPlayerList : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqSelectFacebookPlayerList() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "select_facebook_player_list";
			}
		}
		
		public override bool IsSync
		{
			get
			{
				return true;
			}
		}
	    /// <summary>facebookID</summary> 
		public string facebook_ids{ get; set;}

		public override bool IsValid ()
		{
			if ( ! base.IsValid() )
			{
				return false;
			}
			if ( ! IsValid_string( facebook_ids, true ) )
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
			// "&" is added only when the base wrote fields, so the body never begins with it; base
			// "a=1" gives "a=1&facebook_ids=...".
			if ( sb.Length > 0 )
			{
				sb.Append( "&" );
			}
			sb.Append( "facebook_ids=" + EscapeURL( this.facebook_ids ) );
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
			// Pushed after the base fields; Unpack reads the slot at the same position, so both
			// orders must change together.
			li.Add( this.facebook_ids );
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
			// Any slot that is not a byte array becomes an empty string and still consumes one
			// index, so later fields stay aligned.
			if ( obj[__count] is byte[] )
			{
				this.facebook_ids = System.Text.Encoding.UTF8.GetString( obj[__count++] as byte[] );
			}
			else
			{
				this.facebook_ids = string.Empty;
				__count += 1;
			}
		}		
	}//end class
}
