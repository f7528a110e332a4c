// Stand-in for the unity-webview plug-in's WebViewObject: records the page and its visibility; it never loads a page.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> callFromJS;

	/// <summary>The URL last asked for.</summary>
	public string Url { get; private set; }

	public bool Visible { get; private set; }

	public bool IsTouchable { get; private set; } = true;

	/// <summary>What the screen shows of the web view: its URL while visible.</summary>
	public string text
	{
		get { return Visible ? "[web] " + Url : null; }
	}

	public void Init(string errorMessage, string userAgent, Action<string> callback)
	{
		callFromJS = callback;
	}

	public void LoadURL(string url)
	{
		Url = url;
	}

	public void EvaluateJS(string js)
	{
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool visibility)
	{
		Visible = visibility;
	}

	public void SetVisibilityButton(bool visibility)
	{
	}

	public void SetTouchEnable(bool enable)
	{
		IsTouchable = enable;
	}

	/// <summary>A message from the page's script (e.g. "WebViewClose"), handed to the callback given to Init.</summary>
	public void CallFromJS(string message)
	{
		if (callFromJS != null)
		{
			callFromJS(message);
		}
	}
}
