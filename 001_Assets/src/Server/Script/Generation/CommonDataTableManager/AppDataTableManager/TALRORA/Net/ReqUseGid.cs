namespace Talrora.Net
{
	/// <summary>
	/// use_gid　API Request
	/// </summary>
	public class ReqUseGid : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqUseGid() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "use_gid";
			}
		}
		
		public override bool IsSync
		{
			get
			{
				return true;
			}
		}
		public string gid{ get; set;}
		public string uuid{ get; set;}

		/// <summary>
		/// Only the base checks apply; gid and uuid are sent whatever their value.
		/// </summary>
		public override bool IsValid ()
		{
			if ( ! base.IsValid() )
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
			if ( sb.Length > 0 )
			{
				sb.Append( "&" );
			}
			sb.Append( "gid=" + EscapeURL( this.gid ) );
			// uuid always follows gid with its own "&", since gid is always written.
			sb.Append( "&uuid=" + EscapeURL( this.uuid ) );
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
			li.Add( this.gid );
			// gid then uuid; Unpack reads in the same order.
			li.Add( this.uuid );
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
			// Each of gid and uuid consumes one slot even when empty, so uuid is read from the
			// slot right after gid.
			if ( obj[__count] is byte[] )
			{
				this.gid = System.Text.Encoding.UTF8.GetString( obj[__count++] as byte[] );
			}
			else
			{
				this.gid = string.Empty;
				__count += 1;
			}
			if ( obj[__count] is byte[] )
			{
				this.uuid = System.Text.Encoding.UTF8.GetString( obj[__count++] as byte[] );
			}
			else
			{
				this.uuid = string.Empty;
				__count += 1;
			}
		}		
	}//end class
}
