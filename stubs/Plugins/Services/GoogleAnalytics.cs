// Stand-in for the Google Analytics plug-in: sends nothing; the instance exists only while a scene holds the component.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void LogEvent(string category, string action)
	{
	}

	public void LogMarket(string category, string action, string label)
	{
	}

	public void LogMiniGame(string category, string action, string label, string value)
	{
	}
}
