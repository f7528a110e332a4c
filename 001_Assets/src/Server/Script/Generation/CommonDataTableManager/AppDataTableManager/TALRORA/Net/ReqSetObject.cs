/*
 * Builds the set_object request with an item template ID, a position index, a direction and a
 * time, and marks it not synchronous. Validation, post data, packing and unpacking all walk these
 * four fields in one fixed order after the base class's fields.
 */
namespace Talrora.Net
{
	/// <summary>
	/// set_object　API Request
	/// </summary>
	public class ReqSetObject : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqSetObject() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "set_object";
			}
		}
		
		public override bool IsSync
		{
			get
			{
				return false;
			}
		}
	    ///<summary>設置アイテムのID</summary>
		public uint item_template_id{ get; set;}
	    ///<summary>設置位置のインデックス</summary>
		public int item_index_x_y{ get; set;}
	    ///<summary>方向 -32768以上32767以下</summary> 
		public short way{ get; set;}
	    /// <summary>設置時間指定</summary>
		public uint time{ get; set;}

		public override bool IsValid ()
		{
			if ( ! base.IsValid() )
			{
				return false;
			}
			// The bounds given for each field equal the full range of its type, so the bounds
			// alone reject no value. A false result can only come from the base check or from
			// whatever else the helper tests.
			if ( ! IsValid_uint( item_template_id, true, 0, 4294967295 ) )
			{
				return false;
			}
			if ( ! IsValid_int( item_index_x_y, true, -2147483648, 2147483647 ) )
			{
				return false;
			}
			if ( ! IsValid_short( way, true, -32768, 32767 ) )
			{
				return false;
			}
			if ( ! IsValid_uint( time, true, 0, 4294967295 ) )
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
			// Numbers are appended by string concatenation as plain decimal text, without
			// EscapeURL, so way = -5 gives "&way=-5".
			sb.Append( "item_template_id=" + this.item_template_id );
			sb.Append( "&item_index_x_y=" + this.item_index_x_y );
			sb.Append( "&way=" + this.way );
			sb.Append( "&time=" + this.time );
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
			li.Add( this.item_template_id );
			li.Add( this.item_index_x_y );
			li.Add( this.way );
			li.Add( this.time );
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
			// Each Convert call takes one entry and advances __count. A value that does not fit
			// the target type, such as 40000 for the short way, throws OverflowException and
			// leaves the later fields unset.
			this.item_template_id = System.Convert.ToUInt32( obj[ __count++ ] );
			this.item_index_x_y = System.Convert.ToInt32( obj[ __count++ ] );
			this.way = System.Convert.ToInt16( obj[ __count++ ] );
			this.time = System.Convert.ToUInt32( obj[ __count++ ] );
		}		
	}//end class
}
