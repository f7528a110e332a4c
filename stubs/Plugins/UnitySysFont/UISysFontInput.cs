// Stand-in for UnitySysFont's UISysFontInput: a text field whose value its UISysFontLabel shows.
using UnityEngine;

public class UISysFontInput : MonoBehaviour
{
	string value = string.Empty;

	/// <summary>The label showing the value (the one in the children when not set).</summary>
	public UISysFontLabel label;

	/// <summary>The value typed.</summary>
	public string text
	{
		get { return value; }
		set
		{
			this.value = value ?? string.Empty;
			UpdateLabel();
		}
	}

	void Awake()
	{
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (label == null)
		{
			label = GetComponentInChildren<UISysFontLabel>();
		}
		if (label != null)
		{
			label.Text = value;
		}
	}
}
