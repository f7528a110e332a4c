namespace Talrora.Net
{
	/// <summary>
	/// MCNetManager priority of each DownloadDataType (smaller starts first).
	/// </summary>
	public static class DownloadDataTypeExtension
	{
		public static int GetNetPriority(this DownloadDataType type)
		{
			switch (type)
			{
			case DownloadDataType.NetCommand:
			case DownloadDataType.VersionFile:
				return 0;
			default:
				return 100;
			}
		}
	}
}
