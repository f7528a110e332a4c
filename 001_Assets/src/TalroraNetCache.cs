using System.Collections.Generic;

namespace Talrora.Net.Cache
{
	/// <summary>
	/// The last answer block of each class code, and the head of the last answer.
	/// </summary>
	public class TalroraNetCache
	{
		private static TalroraNetCache sharedInstance;

		public static TalroraNetCache SharedInstance
		{
			get
			{
				if (sharedInstance == null)
				{
					sharedInstance = new TalroraNetCache();
				}
				return sharedInstance;
			}
		}

		private readonly Dictionary<ServerClassCode, TalroraNetCacheData> cache = new Dictionary<ServerClassCode, TalroraNetCacheData>();

		/// <summary>The head of the last answer (null before any); its NewSessionID signs the next request.</summary>
		public TalroraNetResultBase ResultBase { get; private set; }

		/// <summary>The cached block of a class code, or null.</summary>
		public TalroraNetCacheData Get(ServerClassCode code)
		{
			TalroraNetCacheData data;
			return this.cache.TryGetValue(code, out data) ? data : null;
		}

		/// <summary>Keeps an answer's head and blocks. An answer without a session id keeps the last one.</summary>
		public void Store(TalroraNetResponse response)
		{
			TalroraNetResultBase head = response.ResultBase;
			if (this.ResultBase != null && (string.IsNullOrEmpty(head.NewSessionID) || head.NewSessionID == "0"))
			{
				head = new TalroraNetResultBase(head.ResultCode, this.ResultBase.NewSessionID, head.PlayerID);
			}
			this.ResultBase = head;
			foreach (KeyValuePair<ServerClassCode, IMsgPack> pair in response.ResultFull)
			{
				this.cache[pair.Key] = pair.Value;
			}
		}

		/// <summary>Forgets every block and the session.</summary>
		public void Clear()
		{
			this.cache.Clear();
			this.ResultBase = null;
		}
	}
}
