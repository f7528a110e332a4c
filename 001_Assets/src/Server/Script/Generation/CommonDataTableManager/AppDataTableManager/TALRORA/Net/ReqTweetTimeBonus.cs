namespace Talrora.Net
{
	/// <summary>
	/// tweet_time_bonus　API Request
	/// </summary>
	public class ReqTweetTimeBonus : ReqApiBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ReqTweetTimeBonus() {}
		
		/// <summary>
		/// API名を取得する.
		/// </summary>
		public override string ApiName
		{
			get
			{
				return "tweet_time_bonus";
			}
		}
		
		/// <summary>
		/// No fields are declared, so the base IsValid, ToPostData, Pack and Unpack apply
		/// unchanged.
		/// </summary>
		public override bool IsSync
		{
			get
			{
				return true;
			}
		}
	}//end class
}
