// Stand-in for the native alert plug-in SysAlert: a system alert with two buttons, shown as objects the player can tap.
using System;
using UnityEngine;

public class SysAlert : MonoBehaviour
{
	Action<int> onSelect;
	GameObject shown;

	/// <summary>The message of the alert being shown; null when none is.</summary>
	public string text;

	/// <summary>Sets what is told the index (0, 1) of the button chosen.</summary>
	public void Init(Action<int> callback)
	{
		onSelect = callback;
	}

	/// <summary>Shows the alert "SysAlert" with the buttons "SysAlertButton0" and "SysAlertButton1".</summary>
	public void Show2Button(string message, string button0, string button1)
	{
		Close();
		text = message;
		shown = new GameObject("SysAlert");
		AddButton(0, button0);
		AddButton(1, button1);
	}

	void AddButton(int index, string label)
	{
		GameObject go = new GameObject("SysAlertButton" + index);
		go.transform.parent = shown.transform;
		SysAlertButton button = go.AddComponent<SysAlertButton>();
		button.alert = this;
		button.index = index;
		button.text = label;
	}

	/// <summary>Closes the alert and tells the callback which button was chosen.</summary>
	public void Select(int index)
	{
		Close();
		Action<int> callback = onSelect;
		if (callback != null)
		{
			callback(index);
		}
	}

	void Close()
	{
		text = null;
		if (shown != null)
		{
			Destroy(shown);
			shown = null;
		}
	}

	void OnDestroy()
	{
		Close();
	}
}
