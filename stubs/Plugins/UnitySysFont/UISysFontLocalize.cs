// Stand-in for UnitySysFont's UISysFontLocalize: sets its UISysFontLabel's text from the loaded language's text for the key.
using UnityEngine;

public class UISysFontLocalize : MonoBehaviour
{
	/// <summary>The language key; empty for the object's name, as NGUI's UILocalize does.</summary>
	public string key;

	void Start()
	{
		Localize();
	}

	void Localize()
	{
		UISysFontLabel label = GetComponent<UISysFontLabel>();
		if (label == null || Localization.instance == null)
		{
			return;
		}
		label.Text = Localization.instance.Get(string.IsNullOrEmpty(key) ? name : key);
	}
}
