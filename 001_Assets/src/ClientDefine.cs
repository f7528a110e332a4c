using System;
using MeldavelMC.Unity;

namespace Talrora
{
	/// <summary>
	/// The client's settings: server address (environment TALRORA_SERVER), local directories, keys.
	/// </summary>
	public static class ClientDefine
	{
		public enum Layer
		{
			Map = 9,
		}

		public enum RarityType
		{
			Normal = 0,
			Rare = 1,
		}

		public static readonly bool IsUseTapjoy = false;

		public const string AssetBundleExtension = ".unity3d";

		/// <summary>Key chain key of the device's uuid.</summary>
		public const string UuidKey = "talrora_uuid";

		/// <summary>Pass phrase of async.dat.</summary>
		public const string AsyncReqKey = "talrora_async_request";

		/// <summary>Pass phrase of the save data.</summary>
		public const string SaveDataTDesKey = "talrora_save_data";

		/// <summary>The server's base URL, from the environment variable TALRORA_SERVER ("" when unset).</summary>
		public static string ServerUrl
		{
			get { return (Environment.GetEnvironmentVariable("TALRORA_SERVER") ?? string.Empty).Trim().TrimEnd('/'); }
		}

		/// <summary>The version file: $TALRORA_SERVER/version.json.</summary>
		public static string VersionFileUrl
		{
			get { return ServerUrl + "/version.json"; }
		}

		public static string LocalCharaAssetBundleDirectory
		{
			get { return MCSystem.PermanentDirectoryPath + "/chara"; }
		}

		public static string LocalMapAssetBundleDirectory
		{
			get { return MCSystem.PermanentDirectoryPath + "/map"; }
		}

		public static string LocalLocalizeAssetBundleDirectory
		{
			get { return MCSystem.PermanentDirectoryPath + "/localize"; }
		}

		public static string LocalGachaAssetBundleDirectory
		{
			get { return MCSystem.PermanentDirectoryPath + "/gacha"; }
		}
	}
}
