namespace Talrora
{
	/// <summary>
	/// This build's version.
	/// </summary>
	public static class ClientVersion
	{
		/// <summary>The app version (version file key app_version is the lowest that may connect).</summary>
		public static readonly System.Version CurrentVersion = new System.Version(1, 0, 0);

		/// <summary>The platform suffix of app_version_id.</summary>
		public const string iOSVersion = "i";
	}
}
