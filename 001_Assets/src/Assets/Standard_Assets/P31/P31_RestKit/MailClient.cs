/*
 * Wraps a native mail compose dialog behind static calls. All of them share one native instance,
 * which the plugin property creates on first use and reuses after that.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public static class MailClient
{
	[DllImport ("__Internal")]
	private static extern System.IntPtr MailClientView_initWithParentView();
	[DllImport ("__Internal")]
	private static extern void MailClientView_release(System.IntPtr instance);
	[DllImport ("__Internal")]
	private static extern void MailClientView_popUpMailDialog(System.IntPtr instance, string recipients, string message, string subject, string imagePath);
	[DllImport ("__Internal")]
	private static extern bool MailClientView_isMailDialogFinished(System.IntPtr instance);
	[DllImport ("__Internal")]
	private static extern bool MailClientView_isMailDialogCompleted(System.IntPtr instance);
 
	private static System.IntPtr _mailClientViewPlugin = System.IntPtr.Zero;
	
	/// <summary>
	/// A zero handle means the instance hasn't been created yet. If the native call returns zero,
	/// creation is tried again on the next access.
	/// </summary>
	static System.IntPtr plugin {
		get {
			if (_mailClientViewPlugin == System.IntPtr.Zero) {
				_mailClientViewPlugin = MailClientView_initWithParentView();
			}
			return _mailClientViewPlugin;
		}
	}
 
	public static void showPopUpMailDialog(string recipients, string message, string subject, string imagePath)
	{
		MailClientView_popUpMailDialog(plugin, recipients, message, subject, imagePath);
	}
	
	/// <summary>
	/// Both polling queries read state from the same shared instance that the dialog was opened on.
	/// </summary>
	public static bool isMailDialogFinished()
	{
		return MailClientView_isMailDialogFinished(plugin);
	}
	
	public static bool isMailDialogCompleted()
	{
		return MailClientView_isMailDialogCompleted(plugin);
	}
}
