using System.Diagnostics;

namespace MeldavelMC.Unity
{
	/// <summary>
	/// Logging. Log writes only from files that define _MC_ENABLE_CONSOLE_LOG_.
	/// </summary>
	public static class MCDebug
	{
		[Conditional("_MC_ENABLE_CONSOLE_LOG_")]
		public static void Log(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void LogError(string message)
		{
			UnityEngine.Debug.LogError(message);
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition)
			{
				UnityEngine.Debug.LogError("Assert: " + message);
			}
		}
	}
}
