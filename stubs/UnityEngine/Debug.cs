// Stand-in for UnityEngine.Debug: the log, written to standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string kind, object message)
		{
			Console.Error.WriteLine(kind + (message is null ? "Null" : message.ToString()));
		}

		/// <summary>
		/// Context is ignored in all four; Unity highlights it in the Editor.
		/// </summary>
		public static void Log(object message, Object context = null)
		{
			Write("", message);
		}

		public static void LogWarning(object message, Object context = null)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message, Object context = null)
		{
			Write("Error: ", message);
		}

		public static void LogException(Exception exception, Object context = null)
		{
			Write("Exception: ", exception);
		}
	}
}
