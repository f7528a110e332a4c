namespace Talrora.Net
{
	/// <summary>
	/// select_game_center_player_list　API Request
	/// </summary>
	public class ReqSelectGameCenterPlayerList : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqSelectGameCenterPlayerList() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "select_game_center_player_list";
			}
		}
		
		public override bool IsSync
		{
			get
			{
				return true;
			}
		}
	    /// <summary>game center ID</summary> 
		public string game_center_ids{ get; set;}

		public override bool IsValid ()
		{
			if ( ! base.IsValid() )
			{
				return false;
			}
			if ( ! IsValid_string( game_center_ids, true ) )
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
			// With an empty base body no separator is written, so the result is just
			// "game_center_ids=...".
			if ( sb.Length > 0 )
			{
				sb.Append( "&" );
			}
			sb.Append( "game_center_ids=" + EscapeURL( this.game_center_ids ) );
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
			// This position must match the index Unpack reads once base.Unpack has advanced
			// __count.
			li.Add( this.game_center_ids );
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
			// Bytes are decoded as UTF-8; anything else, including null, gives an empty string,
			// but __count still moves by one.
			if ( obj[__count] is byte[] )
			{
				this.game_center_ids = System.Text.Encoding.UTF8.GetString( obj[__count++] as byte[] );
			}
			else
			{
				this.game_center_ids = string.Empty;
				__count += 1;
			}
		}		
	}//end class
}
