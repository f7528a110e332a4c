/*
 * Hands a message, subject and image path to MailClient.showPopUpMailDialog, with an empty string
 * as its first argument.
 */
using UnityEngine;

/// <summary>
/// メール送信画面を開く
/// </summary>
public static class TALRORAMailClient
{
	public enum RequestType
	{
		IDEA_PORT_INVITE,
	}

	public static void Create(RequestType type, string message, string subject, string imagePath)
	{
		MailClient.showPopUpMailDialog(string.Empty, message, subject, imagePath);
	}
}
