// Stand-in for the native device plug-in SysDevice: which URLs the device can open (no other apps are installed).
using System;

public static class SysDevice
{
	/// <summary>Only the browser and the mail app are there: http, https and mailto URLs open; app schemes (line://...) don't.</summary>
	public static bool CanOpenURL(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			return false;
		}
		return url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
			|| url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
			|| url.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase);
	}
}
