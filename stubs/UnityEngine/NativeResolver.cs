// Part of the engine stand-in: resolves DllImport("__Internal") to libtalroradevice.so, as Unity's iOS player resolves it to its own process.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	internal static class NativeResolver
	{
		const string LibraryFile = "libtalroradevice.so";
		static bool installed;
		static IntPtr handle;
		static bool tried;

		/// <summary>Sets the resolver on every loaded assembly and on each one loaded later.</summary>
		public static void Install()
		{
			if (installed)
			{
				return;
			}
			installed = true;
			AppDomain.CurrentDomain.AssemblyLoad += (sender, e) => SetOn(e.LoadedAssembly);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				SetOn(a);
			}
		}

		static void SetOn(Assembly a)
		{
			if (a.IsDynamic)
			{
				return;
			}
			try
			{
				NativeLibrary.SetDllImportResolver(a, Resolve);
			}
			catch (InvalidOperationException)
			{
			}
			catch (ArgumentException)
			{
			}
		}

		static IntPtr Resolve(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
		{
			if (libraryName != "__Internal")
			{
				return IntPtr.Zero;
			}
			lock (typeof(NativeResolver))
			{
				if (!tried)
				{
					tried = true;
					string path = Path.Combine(AppContext.BaseDirectory, LibraryFile);
					if (!File.Exists(path) || !NativeLibrary.TryLoad(path, out handle))
					{
						handle = IntPtr.Zero;
					}
				}
				return handle;
			}
		}
	}
}
