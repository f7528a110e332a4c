// Stand-in for a button of the native alert shown by SysAlert: tapping it chooses it.
using UnityEngine;

public class SysAlertButton : MonoBehaviour
{
	public SysAlert alert;
	public int index;
	public string text;

	void OnClick()
	{
		if (alert != null)
		{
			alert.Select(index);
		}
	}
}
