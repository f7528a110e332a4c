// Stand-in for UnitySysFont's UISysFontInput: a text field whose value its UISysFontLabel shows; typing arrives as NGUI's OnInput.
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

	/// <summary>Typed characters (as NGUI's UICamera sends them): appended; '\b' deletes the last one.</summary>
	void OnInput(string input)
	{
		if (!enabled || input == null)
		{
			return;
		}
		string typed = value;
		foreach (char c in input)
		{
			if (c == '\b')
			{
				if (typed.Length > 0)
				{
					typed = typed.Substring(0, typed.Length - 1);
				}
			}
			else if (c >= ' ')
			{
				typed += c;
			}
		}
		text = typed;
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
