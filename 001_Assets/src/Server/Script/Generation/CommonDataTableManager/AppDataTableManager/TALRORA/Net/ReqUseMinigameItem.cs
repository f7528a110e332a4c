namespace Talrora.Net
{
	/// <summary>
	/// use_minigame_item　API Request
	/// </summary>
	public class ReqUseMinigameItem : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqUseMinigameItem() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "use_minigame_item";
			}
		}
		
		public override bool IsSync
		{
			get
			{
				return false;
			}
		}
	    ///<summary>使用アイテムID</summary>
		public uint item_template_id{ get; set;}
	    ///<summary>使用個数</summary>
		public uint use_count{ get; set;}

		public override bool IsValid ()
		{
			if ( ! base.IsValid() )
			{
				return false;
			}
			// The bounds span all of uint, so a use_count of 0 passes the range part of this
			// check.
			if ( ! IsValid_uint( item_template_id, true, 0, 4294967295 ) )
			{
				return false;
			}
			if ( ! IsValid_uint( use_count, true, 0, 4294967295 ) )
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
			// Both values are unsigned decimals, e.g. "item_template_id=5&use_count=3".
			sb.Append( "item_template_id=" + this.item_template_id );
			sb.Append( "&use_count=" + this.use_count );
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
			// Two slots in this order; Unpack converts them back the same way.
			li.Add( this.item_template_id );
			li.Add( this.use_count );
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
			// ToUInt32 throws OverflowException for a negative boxed value and returns 0 for a
			// null slot.
			this.item_template_id = System.Convert.ToUInt32( obj[ __count++ ] );
			this.use_count = System.Convert.ToUInt32( obj[ __count++ ] );
		}		
	}//end class
}
