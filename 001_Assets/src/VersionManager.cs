// The version file: $TALRORA_SERVER/version.json (template: data/version.json), a JSON object with the keys
//   "api_server"   base URL of the API (<api_server>/game/api/<ApiName>.php); "" = the TALRORA_SERVER address
//   "asset_server" base URL of the asset bundles; "" = the TALRORA_SERVER address
//   "store_url"    the app's store page ("" = none)
//   "app_version"  the lowest app version that may connect ("1.0.0"); a newer one sends the player to the store
//   one integer per VersionType, keyed by the member's name: "item", "player", "chara", "localize", "sound",
//   "map", "api", "gacha", "PRODUCTS"
// The last complete download is saved as the local version file (VersionPath) by SaveRemoteVersion.
using System;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
using MeldavelMC.Unity;

namespace Talrora.Net
{
	/// <summary>
	/// The remote version file (servers, store, data versions) and the local copy of the last one taken in.
	/// </summary>
	public class VersionManager
	{
		private static readonly string NET_TAG = "VersionManager";

		private JsonObject local;
		private JsonObject remote;
		private byte[] remoteData;

		public bool IsConnecting { get; private set; }
		public bool IsError { get; private set; }
		public bool IsConnectionError { get; private set; }

		/// <summary>The local version file.</summary>
		public string VersionPath
		{
			get { return MCSystem.PermanentDirectoryPath + "/version.json"; }
		}

		public void LoadLocalVersion()
		{
			this.local = File.Exists(this.VersionPath) ? Parse(File.ReadAllBytes(this.VersionPath)) : null;
		}

		/// <summary>Fetches the version file; didLoad gets IsError.</summary>
		public void DownloadVersionFile(Action<bool> didLoad)
		{
			this.IsConnecting = true;
			this.IsError = false;
			this.IsConnectionError = false;

			if (string.IsNullOrEmpty(ClientDefine.ServerUrl))
			{
				MCDebug.LogError("VersionManager: TALRORA_SERVER is not set");
				this.Finish(null, true, didLoad);
				return;
			}
			MCNetManager.SharedInstance.StartConnect(NET_TAG, DownloadDataType.VersionFile.GetNetPriority(), ClientDefine.VersionFileUrl,
				null, DownloadDataType.VersionFile.ToString(), (MCNetConnection con) =>
			{
				bool connectionError = con == null || con.IsError || con.ResponseData == null || con.ResponseData.Length <= 0;
				this.Finish(connectionError ? null : con.ResponseData, connectionError, didLoad);
			});
		}

		private void Finish(byte[] data, bool connectionError, Action<bool> didLoad)
		{
			JsonObject parsed = (data == null) ? null : Parse(data);
			if (parsed != null)
			{
				this.remote = parsed;
				this.remoteData = data;
			}
			this.IsConnectionError = connectionError;
			this.IsError = parsed == null;
			this.IsConnecting = false;
			if (didLoad != null)
			{
				didLoad(this.IsError);
			}
		}

		/// <summary>The API server's base URL; empty until the version file is in.</summary>
		public string GetApiServer()
		{
			return this.GetServer("api_server");
		}

		/// <summary>The asset bundles' base URL; empty until the version file is in.</summary>
		public string GetAssetServer()
		{
			return this.GetServer("asset_server");
		}

		/// <summary>The store page, or null.</summary>
		public string GetStore()
		{
			string url = GetString(this.remote, "store_url");
			return string.IsNullOrEmpty(url) ? null : url;
		}

		public int GetRemoteVersion(VersionType type)
		{
			return GetInt(this.remote, type.ToString());
		}

		public int GetLocalVersion(VersionType type)
		{
			return GetInt(this.local, type.ToString());
		}

		/// <summary>True when the remote version of this data differs from the local one.</summary>
		public bool CheckVersion(VersionType type)
		{
			return this.GetRemoteVersion(type) != this.GetLocalVersion(type);
		}

		/// <summary>True when this app is older than the lowest version the server takes.</summary>
		public bool CheckAppVersion()
		{
			Version lowest;
			return Version.TryParse(GetString(this.remote, "app_version"), out lowest) && lowest > ClientVersion.CurrentVersion;
		}

		/// <summary>The downloaded version file becomes the local one.</summary>
		public void SaveRemoteVersion()
		{
			if (this.remoteData == null)
			{
				return;
			}
			File.WriteAllBytes(this.VersionPath, this.remoteData);
			this.local = this.remote;
		}

		private string GetServer(string key)
		{
			if (this.remote == null)
			{
				return string.Empty;
			}
			string url = GetString(this.remote, key);
			return (string.IsNullOrEmpty(url) ? ClientDefine.ServerUrl : url).TrimEnd('/');
		}

		private static JsonObject Parse(byte[] data)
		{
			try
			{
				return JsonNode.Parse(Encoding.UTF8.GetString(data)) as JsonObject;
			}
			catch (Exception e)
			{
				MCDebug.LogError("VersionManager: " + e.Message);
				return null;
			}
		}

		private static string GetString(JsonObject obj, string key)
		{
			JsonNode node = (obj == null) ? null : obj[key];
			return (node == null) ? null : node.ToString();
		}

		private static int GetInt(JsonObject obj, string key)
		{
			int value;
			return int.TryParse(GetString(obj, key), out value) ? value : 0;
		}
	}
}
