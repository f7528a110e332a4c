namespace Talrora.Net
{
	/// <summary>
	/// tweet_login_bonus_bonus　API Request
	/// </summary>
	public class ReqTweetLoginBonusBonus : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqTweetLoginBonusBonus() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "tweet_login_bonus_bonus";
			}
		}
		
		public override bool IsSync
		{
			get
			{
				return true;
			}
		}
	    ///<summary>0以上</summary>
		public uint bonus_id{ get; set;}
	    ///<summary>-32768以上32767以下 ログイン日数</summary> 
		public short login_count{ get; set;}

		public override bool IsValid ()
		{
			if ( ! base.IsValid() )
			{
				return false;
			}
			// The bounds passed cover every uint, and those for login_count every short.
			if ( ! IsValid_uint( bonus_id, true, 0, 4294967295 ) )
			{
				return false;
			}
			if ( ! IsValid_short( login_count, true, -32768, 32767 ) )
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
			// Both numbers are written unescaped as decimal; login_count can be negative, e.g.
			// "login_count=-1".
			sb.Append( "bonus_id=" + this.bonus_id );
			sb.Append( "&login_count=" + this.login_count );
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
			// Two slots in fixed order after the base fields.
			li.Add( this.bonus_id );
			li.Add( this.login_count );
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
			// Reads bonus_id then login_count, matching Pack; a slot above 32767 makes ToInt16
			// throw OverflowException.
			this.bonus_id = System.Convert.ToUInt32( obj[ __count++ ] );
			this.login_count = System.Convert.ToInt16( obj[ __count++ ] );
		}		
	}//end class
}
