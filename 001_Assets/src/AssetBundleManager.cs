using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MeldavelMC.Unity;

namespace Talrora.Net
{
	/// <summary>
	/// The assets of one versioned bundle (chara, map, localize, gacha). The art itself is missing: an asset is a blank
	/// placeholder named after it; the localize bundle's text files become the languages of its Localization asset.
	/// </summary>
	public class AssetBundleManager : AbstractAssetManager
	{
		/// <summary>The objects a character's prefab holds, one per animation (the names CharaAnimeManager plays).</summary>
		private static readonly string[] CharaAnimes = { "b_idle00_r", "b_idle00_l", "f_idle00_r", "f_idle00_l", "b_walk00_r", "b_walk00_l",
			"f_walk00_r", "f_walk00_l", "f_act00_r", "f_act00_l", "f_water00_r", "f_water00_l", "f_seed00_r", "f_seed00_l" };

		private bool downloadOnLoad;
		private Dictionary<string, UnityEngine.Object> loaded = new Dictionary<string, UnityEngine.Object>();

		/// <param name="downloadOnLoad">true: each file is fetched when first loaded (&lt;bundle URL&gt;/&lt;file&gt;), not with the bundle.</param>
		public AssetBundleManager(VersionType versionType, string localDirectory, bool downloadOnLoad) : base(versionType, localDirectory)
		{
			this.downloadOnLoad = downloadOnLoad;
		}

		/// <summary>Loads an asset file (name + ClientDefine.AssetBundleExtension); didLoad gets it and IsError, a frame later.</summary>
		public void Load(string fileName, Action<UnityEngine.Object, bool> didLoad)
		{
			UnityEngine.Object asset;
			if (this.loaded.TryGetValue(fileName, out asset) && asset)
			{
				MCCoroutineObject.ExecCoroutine(this.Answer(asset, false, didLoad));
				return;
			}
			if (this.downloadOnLoad)
			{
				VersionManager vm = TalroraApp.SharedInstance.VersionManager;
				int version = vm.GetRemoteVersion(this.VersionType);
				if (this.GetCachedVersion() != version)
				{
					this.ResetLocal(version);
				}
				if (!File.Exists(Path.Combine(this.LocalDirectory, fileName)))
				{
					this.Download(GetBundleUrl(vm, this.VersionType, version) + "/" + Uri.EscapeDataString(fileName), (ResultCode resultCode, byte[] data) =>
					{
						if (resultCode != ResultCode.Success)
						{
							MCDebug.LogError("AssetBundleManager " + this.VersionType + ": " + fileName + " (" + (int)resultCode + ")");
							didLoad(null, true);
							return;
						}
						File.WriteAllBytes(Path.Combine(this.LocalDirectory, fileName), data);
						didLoad(this.MakeAsset(fileName), false);
					});
					return;
				}
			}
			MCCoroutineObject.ExecCoroutine(this.Answer(this.MakeAsset(fileName), false, didLoad));
		}

		/// <summary>Lets go of the loaded assets, but for the files named in exceptFilePaths.</summary>
		public IEnumerator ClearCacheAll(List<string> exceptFilePaths = null)
		{
			List<string> names = new List<string>(this.loaded.Keys);
			foreach (string name in names)
			{
				if (exceptFilePaths == null || !exceptFilePaths.Contains(name))
				{
					this.loaded.Remove(name);
				}
			}
			yield return null;
		}

		private IEnumerator Answer(UnityEngine.Object asset, bool isError, Action<UnityEngine.Object, bool> didLoad)
		{
			yield return null;
			didLoad(asset, isError);
		}

		private UnityEngine.Object MakeAsset(string fileName)
		{
			string assetName = Path.GetFileNameWithoutExtension(fileName);
			GameObject asset = Resources.Load(assetName) as GameObject;
			if (this.VersionType == VersionType.chara)
			{
				foreach (string anime in CharaAnimes)
				{
					asset.transform.Find(anime);
				}
			}
			if (assetName == typeof(Localization).Name)
			{
				asset.GetComponent<Localization>().languages = LoadTextAssets(this.GetLocalFiles());
			}
			this.loaded[fileName] = asset;
			return asset;
		}

		/// <summary>The text files among these, each a TextAsset named after its file (Japanese.txt: "Japanese").</summary>
		public static TextAsset[] LoadTextAssets(string[] paths)
		{
			List<TextAsset> texts = new List<TextAsset>();
			foreach (string path in paths)
			{
				if (Path.GetExtension(path) == ".txt")
				{
					TextAsset text = new TextAsset(File.ReadAllBytes(path));
					text.name = Path.GetFileNameWithoutExtension(path);
					texts.Add(text);
				}
			}
			return texts.ToArray();
		}
	}
}
