namespace MeldavelMC.Unity
{
	/// <summary>
	/// One finished HTTP connection of MCNetManager.
	/// </summary>
	public class MCNetConnection
	{
		/// <summary>The last failure of any connection (kept until a caller clears it).</summary>
		public static string LastError { get; set; }

		public string Tag { get; private set; }
		public string Url { get; private set; }
		public string TypeName { get; private set; }
		public string Error { get; private set; }
		public byte[] ResponseData { get; private set; }

		public bool IsError
		{
			get { return !string.IsNullOrEmpty(this.Error); }
		}

		public MCNetConnection(string tag, string url, string typeName, byte[] responseData, string error)
		{
			this.Tag = tag;
			this.Url = url;
			this.TypeName = typeName;
			this.ResponseData = responseData;
			this.Error = error;
			if (this.IsError)
			{
				LastError = typeName + " " + url + " : " + error;
			}
		}
	}
}
