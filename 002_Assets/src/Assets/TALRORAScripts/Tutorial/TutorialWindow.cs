/*
 * Message box whose button calls the given method name on the receiver set by SetMessage.
 */
using UnityEngine;

public class TutorialWindow : MonoBehaviour {

	public	UISysFontLabel	label;
	public	UIButtonMessage	button;
	void Awake () {
		label.Text = string.Empty;
	}
	
	public void SetMessage(string msg, GameObject recvObj, string callback) {
		label.Text = msg;
		button.target = recvObj;
		button.functionName = callback;
	}
}
