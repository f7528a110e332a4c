// Stand-in for UnityEngine.SystemInfo (the device stood in: an iPhone 5 on iOS 8, with an id kept in the data folder).
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>What the device says about itself; its unique id is made once and kept in the data folder.</summary>
	public static class SystemInfo
	{
		static readonly object sync = new object();

		public static string operatingSystem
		{
			get { return "iPhone OS 8.1"; }
		}

		public static string deviceModel
		{
			get { return "iPhone5,2"; }
		}

		public static string deviceName
		{
			get { return "iPhone"; }
		}

		public static int systemMemorySize
		{
			get { return 1024; }
		}

		public static int processorCount
		{
			get { return 2; }
		}

		/// <summary>A stable id for this device: made on first use and kept in the data folder's device-id file.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				lock (sync)
				{
					string path = Path.Combine(Application.DataFolder, "device-id");
					if (File.Exists(path))
					{
						string id = File.ReadAllText(path).Trim();
						if (id.Length > 0)
						{
							return id;
						}
					}
					string made = Guid.NewGuid().ToString().ToUpperInvariant();
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllText(path, made);
					return made;
				}
			}
		}
	}
}
