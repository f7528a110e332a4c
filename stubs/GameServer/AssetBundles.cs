// Part of the game server's stand-in: the asset bundles, built on request from data/ (GET /bundle/<VersionType>/<version>[/<file>]).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace GameServer
{
	/// <summary>
	/// GET /bundle/&lt;VersionType&gt;/&lt;version&gt;: a zip of the bundle's files (item: data/master/*.json, localize:
	/// data/localize/*.txt; any other bundle holds only its name, as its art is blank).
	/// GET /bundle/&lt;VersionType&gt;/&lt;version&gt;/&lt;file&gt;: one file of it (a bundle of names answers any file with its name).
	/// The version in the URL only keeps the client's caches apart: the files are always today's.
	/// </summary>
	public static class AssetBundles
	{
		private static readonly Dictionary<string, string> Folders = new Dictionary<string, string>
		{
			{ "item", "master" },
			{ "localize", "localize" },
		};

		public static bool TryServe(HttpListenerContext ctx, string dataDir)
		{
			string[] parts = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
			if (parts.Length < 3 || parts.Length > 4 || parts[0] != "bundle" || !int.TryParse(parts[2], out _))
			{
				return false;
			}
			string type = parts[1];
			string file = parts.Length == 4 ? Uri.UnescapeDataString(parts[3]) : null;
			string folder = Folders.TryGetValue(type, out string name) ? Path.Combine(dataDir, name) : null;

			byte[] body;
			if (file == null)
			{
				body = Zip(folder, type);
			}
			else if (folder == null)
			{
				body = Encoding.UTF8.GetBytes(file);
			}
			else
			{
				string path = Path.Combine(folder, Path.GetFileName(file));
				body = File.Exists(path) ? File.ReadAllBytes(path) : null;
			}

			ctx.Response.StatusCode = body != null ? 200 : 404;
			ctx.Response.ContentType = file == null ? "application/zip" : "application/octet-stream";
			body ??= Encoding.UTF8.GetBytes("not found");
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.OutputStream.Close();
			return true;
		}

		/// <summary>The folder's files, flat; no folder: one entry holding the bundle's name.</summary>
		private static byte[] Zip(string folder, string type)
		{
			var stream = new MemoryStream();
			using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
			{
				if (folder == null)
				{
					using var writer = new StreamWriter(zip.CreateEntry(type + ".txt").Open(), new UTF8Encoding(false));
					writer.Write(type);
				}
				else if (Directory.Exists(folder))
				{
					foreach (string path in Directory.GetFiles(folder))
					{
						zip.CreateEntryFromFile(path, Path.GetFileName(path));
					}
				}
			}
			return stream.ToArray();
		}
	}
}
