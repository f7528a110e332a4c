namespace Talrora.Net
{
	/// <summary>
	/// Kinds of download (MCNetManager's type name and priority).
	/// </summary>
	public enum DownloadDataType
	{
		NetCommand,
		VersionFile,
		AssetBundle,
	}
}
