using System;
using System.IO;
using UnityEngine;

namespace MeldavelMC.Unity
{
	/// <summary>
	/// System helpers: unix time, the gap to the server's clock, the app's directories.
	/// </summary>
	public static class MCSystem
	{
		public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>Server time minus device time, in seconds.</summary>
		public static long ServerTimeGap { get; set; }

		/// <summary>The device's unix time in seconds.</summary>
		public static ulong GetUnixTimeNow()
		{
			return (ulong)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
		}

		/// <summary>The server's unix time in seconds (device time plus ServerTimeGap).</summary>
		public static uint GetUnixTimeServerTime()
		{
			return (uint)((long)GetUnixTimeNow() + ServerTimeGap);
		}

		/// <summary>A unix time as the device's local date and time.</summary>
		public static DateTime GetLocalizedDateTime(ulong unixTime)
		{
			return UnixEpoch.AddSeconds(unixTime).ToLocalTime();
		}

		/// <summary>Data kept for good (the app's documents).</summary>
		public static string PermanentDirectoryPath
		{
			get { return Existing(Application.persistentDataPath); }
		}

		/// <summary>Data the system may drop (the app's caches).</summary>
		public static string CachesDirectoryPath
		{
			get { return Existing(Application.temporaryCachePath); }
		}

		private static string Existing(string path)
		{
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
