/*
 * Builds the update_device_token_android request, which sends a language ID, a push notification
 * flag and a device token and is marked synchronous. ToPostData, Pack and Unpack all use the order
 * language_id, is_push_notification, device_token after the base class's fields.
 */
namespace Talrora.Net
{
	/// <summary>
	/// update_device_token_android　API Request
	/// </summary>
	public class ReqUpdateDeviceTokenAndroid : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqUpdateDeviceTokenAndroid() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "update_device_token_android";
			}
		}
		
		public override bool IsSync
		{
			get
			{
				return true;
			}
		}
	    ///<summary>0以上 言語ID</summary>
		public int language_id{ get; set;}
	    ///<summary>0以上1以下 0:通知を送らない 1:通知を送る</summary>
		public uint is_push_notification{ get; set;}
	    /// <summary>デバイス識別子</summary>
		public string device_token{ get; set;}

		public override bool IsValid ()
		{
			if ( ! base.IsValid() )
			{
				return false;
			}
			// language_id must be 0 or more and is_push_notification must be 0 or 1, so a flag of
			// 2 makes IsValid return false. device_token is not checked here.
			if ( ! IsValid_int( language_id, true, 0, 2147483647 ) )
			{
				return false;
			}
			if ( ! IsValid_uint( is_push_notification, true, 0, 1 ) )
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
			sb.Append( "language_id=" + this.language_id );
			sb.Append( "&is_push_notification=" + this.is_push_notification );
			// Only the token goes through EscapeURL; the two numbers are written as decimal text.
			sb.Append( "&device_token=" + EscapeURL( this.device_token ) );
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
			li.Add( this.language_id );
			li.Add( this.is_push_notification );
			li.Add( this.device_token );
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
			// The two numbers are read with Convert. The token is then decoded from a byte[] as
			// UTF-8, or set to empty when the entry is anything else, with __count still advanced
			// by one.
			this.language_id = System.Convert.ToInt32( obj[ __count++ ] );
			this.is_push_notification = System.Convert.ToUInt32( obj[ __count++ ] );
			if ( obj[__count] is byte[] )
			{
				this.device_token = System.Text.Encoding.UTF8.GetString( obj[__count++] as byte[] );
			}
			else
			{
				this.device_token = string.Empty;
				__count += 1;
			}
		}		
	}//end class
}
