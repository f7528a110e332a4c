/*
 * Hosts a full-screen web view on its own GameObject and routes page messages back into the game.
 * Awake creates the WebViewObject component, and Init must then be called with the URL and with
 * the parent web view to re-enable when this one closes. Messages from the page close the view,
 * open a mail dialog through MailClientExecute, or open a link in the system browser. The mail
 * path appends a footer whose identifier line is GetGidUuidString plus the client version, run
 * through CompressString; both helpers are public static.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Text;
using Talrora;
using MeldavelMC.Unity;

 class FullScreenWebView : MonoBehaviour {

	/// <summary>
	/// Created in Awake, so it already exists when Init runs; it is destroyed together with this
	/// GameObject on WebViewClose.
	/// </summary>
	WebViewObject webViewObject;
	
	
	void Awake()
	{
		this.webViewObject = gameObject.AddComponent<WebViewObject>();
		webViewObject.name = name + " WebViewObject";
	}
    
    public void Init(string url, WebViewObject parentWebView)
    {
        webViewObject.Init(
			Localization.instance.Get("CONNECTION_ERROR_000"),
			string.Empty,
			msg => {
				MeldavelMC.Unity.MCDebug.Log(string.Format("CallFromJS[{0}]", msg));
				switch (msg)
				{
                    // Closing destroys both the plugin component and this object, then hands
                    // control back to the parent web view and re-enables UI input.
                    case "WebViewClose":
                        MeldavelMC.Unity.MCDebug.Log("push webview close button");
                        Destroy(webViewObject);
                        Destroy(gameObject);
                        parentWebView.enabled = true;
                        UICamera.allowInput = true;
                        break;
				default:
					// mailto is tested before http, so a mail link whose text also contains http
					// still opens the mail dialog.
					if (msg.Contains("mailto:"))
					{
						MailClientExecute(msg);
					}
					else if(msg.Contains("http"))
                    {
						UnityEngine.Application.OpenURL(msg);
					}					
					break;
				}
			}
        );
		webViewObject.LoadURL(url);
		webViewObject.SetVisibility(true);
		webViewObject.SetMargins(0, 0, 0, 0);
		webViewObject.SetVisibilityButton(true);
		
		// On the macOS editor, the macOS player and iOS only, pages get a window.Unity.call(msg)
		// helper, set up on the load event, which inserts and at once removes an iframe whose src
		// is 'unity:' plus the message.
		switch (UnityEngine.Application.platform)
		{
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.IPhonePlayer:
			webViewObject.EvaluateJS(
				"window.addEventListener('load', function() {" +
				"    window.Unity = {" +
				"        call:function(msg) {" +
				"            var iframe = document.createElement('IFRAME');" +
				"            iframe.setAttribute('src', 'unity:' + msg);" +
				"            document.documentElement.appendChild(iframe);" +
				"            iframe.parentNode.removeChild(iframe);" +
				"            iframe = null;" +
				"        }" +
				"    }" +
				"}, false);");
			break;
		}
    }
	

	private void MailClientExecute(string str)
	{
		// Example: 'mailto:X?subject=Hi%20there&body=Text' gives address 'X', subject 'Hi there'
		// and body 'Text'; with no '?' only the address is set.
		string[] ary = str.Split('?');
        string address = string.Empty;
		string subject = string.Empty;
		StringBuilder body = new StringBuilder();
		
		address = ary[0].Replace("mailto:", string.Empty);
		
		if(ary.Length == 1) {
			
		}else{
			string[] ary2 = ary [1].Split ('&');

			foreach (string tmp in ary2) {
				if (tmp.Contains ("subject")) {
					Regex rg = new Regex ("subject=(?<m>.*)");
					Match match = rg.Match (tmp);
					if (match.Success) {
						subject = WWW.UnEscapeURL (match.Groups ["m"].Value);	
					}
				} else if (tmp.Contains ("body")) {
					Regex rg = new Regex ("body=(?<m>.*)");
					Match match = rg.Match (tmp);
					if (match.Success) {
						body.Append (WWW.UnEscapeURL (match.Groups ["m"].Value));
					}
				}
			}
		}
		
		// The footer is appended even when the link had no body: a TITLE_003 heading, the
		// compressed id and version line, the OS string and iPhoneSettings.generation, between
		// separator lines.
		body.Append("\n");
		body.Append(Localization.instance.Get("TITLE_003") + "\n");
		body.Append("=================\n");
		body.Append(CompressString(GetGidUuidString() + "-" + ClientVersion.CurrentVersion.ToString()) + "\n");
		
		body.Append(SystemInfo.operatingSystem+"\n");
		body.Append(iPhoneSettings.generation + "\n");
		body.Append("=================\n");       
		MCDebug.Log("mailto=" + address + " body=" + body.ToString() + " subject=" + subject);		
        MailClient.showPopUpMailDialog(address, body.ToString(), subject, string.Empty);
	}


	public static string GetGidUuidString()
	{
		string gid = GameCenter.GameCenterId;		
		
		string uuid = KeyChainBinding.GetItem(ClientDefine.UuidKey);
		if (string.IsNullOrEmpty(uuid))
		{
			uuid = string.Empty;
		}

		// With no stored uuid the result is '-' followed by the gid.
		return uuid + "-" + gid;
	}


	public static string CompressString(string str)
	{
		MCDebug.Log("raw=" + str);

		byte[] rawBytes = Encoding.UTF8.GetBytes(str);
		// Empty input returns an empty string before any compression is done.
		if(rawBytes.Length <= 0)
			return string.Empty;

		for (var i = 0; i < rawBytes.Length; i++)
		{
			// Every byte is XORed with the same constant, then zlib-compressed; the hex loop
			// writes two uppercase digits per byte, so the result is twice the compressed length.
			rawBytes[i] = (byte)(rawBytes[i] ^ 0x9a);
		}
        rawBytes = Ionic.Zlib.ZlibStream.CompressBuffer(rawBytes);
		StringBuilder sb = new StringBuilder();
		for (var i = 0; i < rawBytes.Length; i++)
		{
			sb.Append(rawBytes[i].ToString("X2"));
		}
		
		MCDebug.Log("compress=" + sb.ToString());
		return sb.ToString();
	}
}
