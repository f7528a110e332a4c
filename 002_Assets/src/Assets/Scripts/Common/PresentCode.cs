/*
 * Drives the present-code entry screen that Title opens over the announcement web view. Init must
 * run right after instantiation, before Start, because Start hides the web view that Init stores.
 * Start runs ReqPlayerCheck, which looks up the player for this device's gid and uuid and only
 * then shows the input controls; OnClickOK sends the entered code and shows the server's verdict
 * in labelMessage. The player id found is kept in ReqApiBase.CurrentPlayerID for the life of the
 * screen and cleared in OnDestroy. OnClickBack restores the web view and calls the callback given
 * to Init.
 */
using UnityEngine;
using System.Collections;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;

public class PresentCode : MonoBehaviour {

	/// <summary>
	/// SetActiveGameObject always puts goInputs and goNotInputs in opposite states.
	/// </summary>
	public GameObject[] goInputs;
	public GameObject[] goNotInputs;

	public UISysFontLabel labelMessage;
	public UISysFontLabel labelPresentCode;
	
	WebViewObject webViewObject;

	/// <summary>
	/// Set by ReqPlayerCheck; its player_name fills the success message in OnClickOK.
	/// </summary>
	roc_player_info playerInfo;

	System.Action finishedCallback;

	public void Init(WebViewObject webView, System.Action _finishedCallback)
	{
		webViewObject = webView;
		finishedCallback = _finishedCallback;
		// Input stays off until ReqPlayerCheck finishes, whichever way it ends.
		UICamera.allowInput = false;
		webViewObject.SetTouchEnable(false);
	}

	void Start()
	{
		webViewObject.SetVisibility(false);
		labelMessage.Text = string.Empty;
		SetActiveGameObject(false);
		StartCoroutine(ReqPlayerCheck());
	}

    void OnDestroy()
    {
        // Clears the shared player id that ReqPlayerCheck set, on any exit from this screen.
        ReqApiBase.CurrentPlayerID = 0;
    }

	IEnumerator ReqPlayerCheck()
	{
		bool bConnectError = false;
		bool bNotPlayer = false;

		SystematicLoading.Create();
		string uuid = KeyChainBinding.GetItem(ClientDefine.UuidKey);
		// Same as Title.Login: a missing uuid is replaced by a new GUID without hyphens (32 hex
		// digits); a failed keychain save is only logged and the new value is still sent.
		if(string.IsNullOrEmpty(uuid))
		{
			uuid = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
			if (!KeyChainBinding.SetItem(ClientDefine.UuidKey, uuid))
			{
				MCDebug.Log("failed save uuid");
			}
		}

		ReqCheckPlayerGidUuid req = TalroraNetCommand.REQ_CHECK_PLAYER_GID_UUID.ToRequest() as ReqCheckPlayerGidUuid;
		req.gid = GameCenter.GameCenterId;
		req.uuid = uuid;

        req.Connect(null, 1000);
		// Polls once per frame until the request completes.
		while(req.IsConnecting)
		{
			yield return null;
		}
		SystematicLoading.Destroy();

		// A null response means no reply; E_NOT_PLAYER gets its own message; any other non-OK code
		// counts as a connection error. An error that carries E_OK sets no flag and falls through
		// to the success path.
		if(req != null && req.IsError)
		{
			if(req.Response == null)
			{
				bConnectError = true;
			}
			else if(req.Response.ResultCode == ServerResultCode.E_NOT_PLAYER)
			{
				bNotPlayer = true;
			}
			else if(req.Response.ResultCode != ServerResultCode.E_OK)
			{
				bConnectError = true;
			}
		}

		if(bConnectError)
		{
			labelMessage.Text = Localization.instance.Get("CONNECTION_ERROR_000");
            UICamera.allowInput = true;
			yield break;
		}

		if(bNotPlayer)
		{
			labelMessage.Text = Localization.instance.Get("PRESENTCODE_001");
			UICamera.allowInput = true;
			yield break;
		}

		// Each failure exit above sets a message and re-enables input but leaves the input
		// controls hidden.
		playerInfo = req.Response.Result[ServerClassCode.roc_player_info] as roc_player_info;
		if(playerInfo == null)
		{
			labelMessage.Text = Localization.instance.Get("CONNECTION_ERROR_000");
            UICamera.allowInput = true;
			yield break;
		}
		// Stored in the shared static so it stays set while the code request is made; OnDestroy
		// resets it.
		ReqApiBase.CurrentPlayerID = playerInfo.player_id;
		SetActiveGameObject(true);
		UICamera.allowInput = true;
	}
	
	void OnClickBack()
	{
		// Destroy takes effect at the end of the frame, so the lines below still run.
		Destroy(gameObject);
		webViewObject.SetVisibility(true);
		webViewObject.SetVisibilityButton(false);
		webViewObject.SetTouchEnable(true);

		if(finishedCallback != null)
		{
			// Title passes a callback here that restores its popup prefab overrides.
			finishedCallback();
		}
	}

	void OnClickOK()
	{
		UICamera.allowInput = false;
		// An empty code never reaches the server; the popup's close handler re-enables input.
		if(string.IsNullOrEmpty(labelPresentCode.Text))
		{
			PopUpWindowFactory.CreateOkLocalize("PRESENTCODE_005", () => {
				UICamera.allowInput = true;
			}, false);
			return;
		}

		bool bConnectionError = false;
		bool bAlreadyUseError = false;
		bool bTimeOverError = false;
        bool bWrongCode = false;

		SystematicLoading.Create();
		ReqCheckPresentCode req = TalroraNetCommand.REQ_CHECK_PRESENT_CODE.ToRequest() as ReqCheckPresentCode;
		req.present_code = labelPresentCode.Text;
		req.Connect((IsError, response) => {
			SystematicLoading.Destroy();
			uint hexCode = 0;
			// The input controls are hidden on every outcome, so afterwards the screen shows only
			// the message.
			SetActiveGameObject(false);

			if(IsError)
			{
				if(response == null)
				{
					bConnectionError = true;
				}
				else
				{
					// hexCode is set only when a response exists and is shown after the connection
					// error text, e.g. a code of 500 appends '(1F4)'.
					hexCode = response.ResultCode.ToHexCode();
					if(response.ResultCode == ServerResultCode.E_USE_PRESENT)
					{
						bAlreadyUseError = true;
					}
					else if(response.ResultCode == ServerResultCode.E_PRESENT_TIMEOVER)
					{
						bTimeOverError = true;
					}
                    else if(response.ResultCode == ServerResultCode.E_UNUSABLE_PRESENT)
                    {
                        bWrongCode = true;
                    }
					else if(response.ResultCode != ServerResultCode.E_OK)
					{
						bConnectionError = true;
					}
				}
			}

			// The flags are locals captured by this callback; the first one set decides the
			// message, and each branch re-enables input before returning.
			if(bConnectionError)
			{
				labelMessage.Text = Localization.instance.Get("CONNECTION_ERROR_000");
				if(hexCode != 0)
				{
					labelMessage.Text += "(" + hexCode.ToString("X") + ")";
				}
	            UICamera.allowInput = true;
				return;
			}

			if(bAlreadyUseError)
			{
				labelMessage.Text = Localization.instance.Get("PRESENTCODE_002");
	            UICamera.allowInput = true;
				return;
			}

			if(bTimeOverError)
			{
				labelMessage.Text = Localization.instance.Get("PRESENTCODE_004");
	            UICamera.allowInput = true;
				return;
			}

            if (bWrongCode)
			{
                labelMessage.Text = Localization.instance.Get("PRESENTCODE_005");
	            UICamera.allowInput = true;
				return;
			}

			// Reached on success, and also when an error response carries E_OK.
			labelMessage.Text = string.Format(Localization.instance.Get("PRESENTCODE_003"), playerInfo != null ? playerInfo.player_name : string.Empty);
            UICamera.allowInput = true;
		}, 1000);
	}

	void SetActiveGameObject(bool isInput)
	{
		// true shows the input group and hides the other; false does the reverse.
		foreach(GameObject go in goInputs)
		{
			go.SetActive(isInput);
		}

		bool isNotInput = !isInput;
		foreach(GameObject go in goNotInputs)
		{
			go.SetActive(isNotInput);
		}
	}
}
