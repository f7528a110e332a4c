// Stand-in for the unity-webview plug-in's WebViewObject: records the page, margins and visibility; it never loads a page.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> callFromJS;

	/// <summary>The message the web view shows when a page can't be loaded.</summary>
	public string ErrorMessage { get; private set; }

	/// <summary>The URL last asked for.</summary>
	public string Url { get; private set; }

	public bool Visible { get; private set; }

	/// <summary>Whether the close button over the page is shown.</summary>
	public bool ButtonVisible { get; private set; }

	public bool IsTouchable { get; private set; } = true;

	/// <summary>Left, top, right, bottom.</summary>
	public int[] Margins { get; private set; } = new int[4];

	/// <summary>The scripts asked to run in the page, in order.</summary>
	public readonly List<string> EvaluatedScripts = new List<string>();

	/// <summary>What the screen shows of the web view: its URL while visible.</summary>
	public string text
	{
		get { return Visible ? "[web] " + Url : null; }
	}

	public void Init(string errorMessage, string userAgent, Action<string> callback)
	{
		ErrorMessage = errorMessage;
		callFromJS = callback;
	}

	public void LoadURL(string url)
	{
		Url = url;
	}

	public void EvaluateJS(string js)
	{
		EvaluatedScripts.Add(js);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Margins = new int[] { left, top, right, bottom };
	}

	public void SetVisibility(bool visibility)
	{
		Visible = visibility;
	}

	public void SetVisibilityButton(bool visibility)
	{
		ButtonVisible = visibility;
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
