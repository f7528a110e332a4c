using System;
using System.IO;
using System.IO.Compression;
using MeldavelMC.Unity;

namespace Talrora.Net
{
	/// <summary>
	/// A versioned bundle of the asset server (&lt;asset server&gt;/bundle/&lt;VersionType&gt;/&lt;version&gt;, a zip),
	/// kept unpacked in a local directory with the version it came from.
	/// </summary>
	public abstract class AbstractAssetManager : AbstractDownloader
	{
		private static readonly string VERSION_FILE = "bundle.version";

		public VersionType VersionType { get; private set; }
		public string LocalDirectory { get; private set; }

		/// <summary>
		/// The downloader is named "AssetBundle_" plus the version type, e.g. "AssetBundle_item".
		/// </summary>
		protected AbstractAssetManager(VersionType versionType, string localDirectory) : base("AssetBundle_" + versionType)
		{
			this.VersionType = versionType;
			this.LocalDirectory = localDirectory;
		}

		/// <summary>Downloads the bundle when the local copy is not of the remote version; didFinish gets the result.</summary>
		public void CheckVersionAndDownload(VersionManager vm, Action<ResultCode> didFinish)
		{
			int version = vm.GetRemoteVersion(this.VersionType);
			// A cached version equal to the remote one skips the download, and didFinish still
			// gets Success.
			if (this.GetCachedVersion() == version)
			{
				this.SetDone();
				didFinish(ResultCode.Success);
				return;
			}
			this.Download(GetBundleUrl(vm, this.VersionType, version), (ResultCode resultCode, byte[] data) =>
			{
				// If the download succeeds but the bundle cannot be unpacked, the result is
				// reported as HttpError_400.
				if (resultCode == ResultCode.Success && !this.Unpack(data, version))
				{
					resultCode = ResultCode.HttpError_400;
				}
				didFinish(resultCode);
			});
		}

		/// <summary>The bundle's URL; a file of it is this URL + "/" + its name.</summary>
		public static string GetBundleUrl(VersionManager vm, VersionType type, int version)
		{
			return vm.GetAssetServer() + "/bundle/" + type + "/" + version;
		}

		/// <summary>The version of the unpacked bundle (-1: none).</summary>
		protected int GetCachedVersion()
		{
			string path = Path.Combine(this.LocalDirectory, VERSION_FILE);
			int version;
			// A missing, empty or non-numeric version mark reads as -1, so any other remote
			// version forces a download.
			if (!File.Exists(path) || !int.TryParse(File.ReadAllText(path).Trim(), out version))
			{
				return -1;
			}
			return version;
		}

		/// <summary>The unpacked files (the version mark left out).</summary>
		protected string[] GetLocalFiles()
		{
			if (!Directory.Exists(this.LocalDirectory))
			{
				return new string[0];
			}
			return Array.FindAll(Directory.GetFiles(this.LocalDirectory), (string path) => Path.GetFileName(path) != VERSION_FILE);
		}

		/// <summary>Empties the local directory and marks it as holding that version.</summary>
		protected void ResetLocal(int version)
		{
			if (Directory.Exists(this.LocalDirectory))
			{
				// Only top-level files are deleted. Subdirectories stay in place.
				foreach (string path in Directory.GetFiles(this.LocalDirectory))
				{
					File.Delete(path);
				}
			}
			Directory.CreateDirectory(this.LocalDirectory);
			File.WriteAllText(Path.Combine(this.LocalDirectory, VERSION_FILE), version.ToString());
		}

		private bool Unpack(byte[] data, int version)
		{
			try
			{
				// The directory is marked -1 before extracting. If extraction fails partway, the
				// next check sees no version and downloads again.
				this.ResetLocal(-1);
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						// Zip paths are flattened to file names, so same-named entries from
						// different folders overwrite each other. Directory entries have an empty
						// name and are skipped.
						string name = Path.GetFileName(entry.FullName);
						if (name.Length > 0)
						{
							entry.ExtractToFile(Path.Combine(this.LocalDirectory, name), true);
						}
					}
				}
				// The real version is written only after every entry has been extracted.
				File.WriteAllText(Path.Combine(this.LocalDirectory, VERSION_FILE), version.ToString());
				return true;
			}
			catch (Exception e)
			{
				MCDebug.LogError("AssetManager " + this.VersionType + ": bad bundle: " + e.Message);
				return false;
			}
		}
	}
}
