namespace Talrora.Net
{
	/// <summary>
	/// tweet_lv_bonus　API Request
	/// </summary>
	public class ReqTweetLvBonus : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqTweetLvBonus() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "tweet_lv_bonus";
			}
		}
		
		public override bool IsSync
		{
			get
			{
				return true;
			}
		}
	    ///<summary>1以上32767以下 町のレベル</summary> 
		public short town_lv{ get; set;}

		public override bool IsValid ()
		{
			if ( ! base.IsValid() )
			{
				return false;
			}
			// town_lv must lie in 1..32767, so 0 or any negative level makes the request invalid.
			if ( ! IsValid_short( town_lv, true, 1, 32767 ) )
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
			// Written as decimal, e.g. town_lv 12 becomes "town_lv=12".
			sb.Append( "town_lv=" + this.town_lv );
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
			// One slot, read back at the same index by Unpack.
			li.Add( this.town_lv );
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
			// The lower bound of 1 is not re-checked here; a boxed 0 or a null slot gives town_lv
			// 0.
			this.town_lv = System.Convert.ToInt16( obj[ __count++ ] );
		}		
	}//end class
}
