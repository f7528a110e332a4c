/*
 * Two-button popup. Awake points each UIButtonMessage at DidTapNo0 or DidTapNo1 by name. Start
 * saves UICamera.allowInput and turns input on so the popup can be tapped. A tap clears both
 * function names so a second tap does nothing, restores the saved input flag, invokes that
 * button's delegate and destroys the popup.
 */
using UnityEngine;
using Talrora;
using System;

public class PopUpWindow2Buttons : MonoBehaviour {
	//	ポップアップ（YES/NO）
	public UIButtonMessage No0ButtonMessage;
	public UIButtonMessage No1ButtonMessage;

	public UISysFontLabel Message;
	public Action DidTapNo0ButtonDelegate;
	public Action DidTapNo1ButtonDelegate;

	public UISysFontLabel No0ButtonLabel;
	public UISysFontLabel No1ButtonLabel;

	public bool bForceNormalFont = false;

	private bool bSaveAllowInput;

	//	ポップアップ（YES/NO）
	public void Awake () {
		No0ButtonMessage.target = this.gameObject;
		No0ButtonMessage.functionName = "DidTapNo0";

		No1ButtonMessage.target = this.gameObject;
		No1ButtonMessage.functionName = "DidTapNo1";


		
	}

	//	ポップアップ（YES）
	//	ポップアップの起動元にデリゲートを返す
	private void DidTapNo0 () {
		No0ButtonMessage.functionName = null;
		No1ButtonMessage.functionName = null;

		UICamera.allowInput = bSaveAllowInput;
		
		if(DidTapNo0ButtonDelegate != null) {
			DidTapNo0ButtonDelegate();
		}
		Destroy (this.gameObject);
	}

	//	ポップアップ（No）
	//	ポップアップの起動元にデリゲートを返す
	private void DidTapNo1 () {
		No0ButtonMessage.functionName = null;
		No1ButtonMessage.functionName = null;

		UICamera.allowInput = bSaveAllowInput;
		
		if(DidTapNo1ButtonDelegate != null) {
			DidTapNo1ButtonDelegate();
		}
		Destroy (this.gameObject);
	}

	private void Start() {
		bSaveAllowInput = UICamera.allowInput;
		UICamera.allowInput = true;
		
		if(bForceNormalFont && Message != null) {
			Message.FontName = string.Empty;
		}
	}
}
