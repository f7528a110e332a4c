// Stand-in for the native URL-scheme plug-in: the URLs the app was opened with, by scheme.
using System;
using System.Collections.Generic;

public static class UrlScheme
{
	static readonly Dictionary<string, string> openedUrls = new Dictionary<string, string>();

	/// <summary>The value of the query parameter in the URL the scheme was opened with; null when there is none.</summary>
	public static string GetParam(string scheme, string key)
	{
		string url;
		if (scheme == null || !openedUrls.TryGetValue(scheme.ToLowerInvariant(), out url))
		{
			return null;
		}
		int question = url.IndexOf('?');
		if (question < 0)
		{
			return null;
		}
		foreach (string pair in url.Substring(question + 1).Split('&'))
		{
			int equals = pair.IndexOf('=');
			string name = equals < 0 ? pair : pair.Substring(0, equals);
			if (Uri.UnescapeDataString(name) == key)
			{
				return equals < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
			}
		}
		return null;
	}

	/// <summary>Forgets the URL the scheme was opened with.</summary>
	public static void Remove(string scheme)
	{
		if (scheme != null)
		{
			openedUrls.Remove(scheme.ToLowerInvariant());
		}
	}
}
