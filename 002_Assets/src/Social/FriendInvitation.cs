/*
 * Drives a friend-invitation screen. Init stores the invite ID and type, Start fills the ID label
 * and fades the screen in, and button handlers send the invitation through Twitter, Facebook, Game
 * Center or mail. The Twitter, Facebook and mail paths show a loading indicator and wait on three
 * asset-manager ClearCacheAll coroutines in sequence. They then call GC.Collect and build a
 * localized message whose template depends on the invitation type and is formatted with the ID.
 * invitationMessage is shared, and each path rewrites it just before use.
 */
using UnityEngine;
using System.Collections;
using System;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;
using System.Text.RegularExpressions;

public class FriendInvitation : MonoBehaviour
{
	/// <summary>
	/// NORMAL invitations use the NO_ID message templates, while SPECIAL ones use templates that
	/// receive the invite code.
	/// </summary>
	public enum INVITATION_TYPE
	{
		NORMAL,
		SPECIAL
	}

	public GameObject goGameCenterButton;
	public UISysFontLabel labelInvitationId;

	private INVITATION_TYPE invitationType;
	private string invitationMessage;
	private string invitationImageFilePath;
	private string invitationMailSubject;
	private string invitationId;

	/// <summary>
	/// Must run before Start so the label and messages see the ID. FriendInvitationRoot calls it
	/// right after Instantiate, and Unity runs Start later.
	/// </summary>
	public void Init (string inviteId, INVITATION_TYPE type)
	{
		invitationId = inviteId;
		invitationType = type;
	}

	private void Start()
	{
		// Placeholder values. Each send path replaces invitationMessage and the mail path replaces
		// the subject before use, but the image path set here is the one the mail request
		// attaches.
		invitationMessage = "Sample invitation" + DateTime.Now.ToString();
		invitationImageFilePath = getImageFilePath("icon01_tw.png");
		invitationMailSubject = "Sample invitation(subject)";

		if(labelInvitationId != null) {
			labelInvitationId.Text = invitationId;
		}

		// Input is re-enabled only once the 0.5-second fade-in completes.
		Fade.SharedInstance.In(0.5f , delegate() {

			UICamera.allowInput = true;

		});
	}

	public static string getImageFilePath(string fileName)
	{
		MCDebug.Log("Application.dataPath="+Application.dataPath);
		// Strips a trailing "/Data" segment and any slashes after it, then appends one slash. A
		// dataPath ending in ".../App/Data" gives ".../App/", so the result is
		// ".../App/icon01_tw.png". A path that does not end in /Data is kept whole.
		string imageFileDirectoryPath = Regex.Replace(Application.dataPath, @"/Data[/]*$", string.Empty) + "/";

		MCDebug.Log("imageFileDirectoryPath="+imageFileDirectoryPath);

		return imageFileDirectoryPath + fileName;
	}

	public void OnClickBack ()
	{
		MCDebug.Log("Send ivitation of back.");
		
		// The scene change waits for the fade-out callback.
		Fade.SharedInstance.Out(0.5f , delegate() {
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_FriendList");
		});
	}
	
	public void OnClickTwitter ()
	{
		// sendTwitterInvitation runs only if the user picks Yes, and No does nothing.
		PopUpWindowFactory.CreateYesNoLocalize( "FRIENDLIST_018", sendTwitterInvitation, delegate(){});
	}

	private void sendTwitterInvitation()
	{
		SystematicLoading.Create();
		StartCoroutine(_ReqTwitter());
	}

	private IEnumerator _ReqTwitter ()
	{
		// Each yield waits for one cache clear to finish before the next starts, and GC.Collect
		// runs after all three.
		yield return StartCoroutine(TalroraApp.SharedInstance.CharaAssetManager.ClearCacheAll());

		yield return StartCoroutine(TalroraApp.SharedInstance.MapAssetManager.ClearCacheAll());

		yield return StartCoroutine(TalroraApp.SharedInstance.GachaAssetManager.ClearCacheAll());

		GC.Collect();

		// The template's {0} is filled with invitationId, which is empty for NORMAL invitations.
		invitationMessage = string.Format( Localization.instance.Get( invitationType == INVITATION_TYPE.NORMAL ? "INVITE_NO_ID_TW" : "INVITE_TW" ), invitationId );

		TALRORATwitter.Create( TALRORATwitter.RequestType.IDEA_PORT_INVITE , invitationMessage , string.Empty , delegate ( TALRORATwitter twitter )
		{
			// The loading indicator is removed on both outcomes. On error only a log is written
			// and no popup appears.
			SystematicLoading.Destroy();

			if( twitter.isError() ) {
				MCDebug.Log("sendTwitterInvitation error.");
			} else {
				PopUpWindowFactory.CreateOkLocalize("FRIENDLIST_016" , delegate() {
					
					UICamera.allowInput = true;
					
				});
			}
		});
	}

	public void OnClickFacebook ()
	{
		PopUpWindowFactory.CreateYesNoLocalize( "FRIENDLIST_017", sendFacebookInvitation, delegate(){});
	}

	private void sendFacebookInvitation()
	{
		SystematicLoading.Create();
		StartCoroutine(_ReqFacebook());
	}

	private IEnumerator _ReqFacebook ()
	{
		// With no API server address the picture URL cannot be built, so the coroutine stops right
		// after removing the loading indicator.
		if( string.IsNullOrEmpty(TalroraApp.SharedInstance.VersionManager.GetApiServer()) ) {
			SystematicLoading.Destroy();
			yield break;
		}

		yield return StartCoroutine(TalroraApp.SharedInstance.CharaAssetManager.ClearCacheAll());

		yield return StartCoroutine(TalroraApp.SharedInstance.MapAssetManager.ClearCacheAll());

		yield return StartCoroutine(TalroraApp.SharedInstance.GachaAssetManager.ClearCacheAll());

		GC.Collect();

		// The API server address is followed by a fixed icon path.
		string invitationFeedPicture = TalroraApp.SharedInstance.VersionManager.GetApiServer() + "/data/img/icon/icon01_fb.png";
		string invitationFeedLink = Localization.instance.Get( "SNS_URL" );
		string invitationFeedName = string.Format( Localization.instance.Get( "INVITE_NAME" ) );
		string invitationFeedCaption = string.Format( Localization.instance.Get( "INVITE_FB_CAPTION" ) );
		string invitationFeedDescription = string.Format( Localization.instance.Get( invitationType == INVITATION_TYPE.NORMAL ? "INVITE_NO_ID_FB_DESCRIPTION" : "INVITE_FB_DESCRIPTION" ), invitationId );

		TALRORAFacebook.CreateRequestInvitationWithThumbnail( TALRORAFacebook.RequestType.CHARACTER_INVITE, invitationFeedPicture, invitationFeedLink, invitationFeedName, invitationFeedCaption , invitationFeedDescription, delegate ( TALRORAFacebook facebook )
		{
			SystematicLoading.Destroy();
			
			if( facebook.isError() ) {
				MCDebug.Log("sendFacebookInvitation error.");
			} else {
				PopUpWindowFactory.CreateOkLocalize("FRIENDLIST_015" , delegate() {
					
					UICamera.allowInput = true;
					
				});
			}
		});
	}

	public void OnClickGameCenter ()
	{
		// Unlike the other paths, Game Center is called directly, with no confirmation, loading
		// indicator or cache clearing.
		invitationMessage = string.Format( Localization.instance.Get( invitationType == INVITATION_TYPE.NORMAL ? "INVITE_NO_ID_SNS" : "INVITE_SNS" ), invitationId );

		TALRORAGameCenter.Create( TALRORAGameCenter.RequestType.Invitation, invitationMessage );
	}

	public void OnClickMail ()
	{
		SystematicLoading.Create();
		StartCoroutine(_ReqMail());
	}

	private IEnumerator _ReqMail()
	{
		yield return StartCoroutine(TalroraApp.SharedInstance.CharaAssetManager.ClearCacheAll());

		yield return StartCoroutine(TalroraApp.SharedInstance.MapAssetManager.ClearCacheAll());

		yield return StartCoroutine(TalroraApp.SharedInstance.GachaAssetManager.ClearCacheAll());

		GC.Collect();

		// Loading is removed before the mail client opens, because this path has no completion
		// callback.
		SystematicLoading.Destroy();

		invitationMessage = string.Format( Localization.instance.Get( invitationType == INVITATION_TYPE.NORMAL ? "INVITE_NO_ID_MAIL" : "INVITE_MAIL" ), invitationId );
		invitationMailSubject = string.Format( Localization.instance.Get( "INVITE_NAME" ) );
		TALRORAMailClient.Create( TALRORAMailClient.RequestType.IDEA_PORT_INVITE , invitationMessage , invitationMailSubject , invitationImageFilePath );
	}

	private void CopyInvitationId()
	{
		// Copies the localized prefix followed by the ID.
		PasteBoardPlugin.Set(Localization.instance.Get("INVITE_ID_002") + invitationId);
		PopUpWindowFactory.CreateOkLocalize("FRIENDLIST_021");
	}
}
