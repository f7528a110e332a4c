// Stand-in for the Tapjoy offer-wall plug-in: it never connects, so no offer wall is ever shown.
using System;
using System.Collections.Generic;

public static class TapjoyPlugin
{
	/// <summary>Set by the game once the connection succeeded.</summary>
	public static bool IsEnable;

	/// <summary>Set by the game once it asked for the connection.</summary>
	public static bool IsInitialized;

	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;

	public static void RequestTapjoyConnect(string appID, string secretKey)
	{
		RequestTapjoyConnect(appID, secretKey, null);
	}

	/// <summary>The Tapjoy service can't be reached: the connection fails at once.</summary>
	public static void RequestTapjoyConnect(string appID, string secretKey, Dictionary<string, string> flags)
	{
		Action failed = connectCallFailed;
		if (failed != null)
		{
			failed();
		}
	}

	public static void SetUserID(string userID)
	{
	}

	/// <summary>Not connected: there are no offers to show.</summary>
	public static void ShowOffers()
	{
	}
}
