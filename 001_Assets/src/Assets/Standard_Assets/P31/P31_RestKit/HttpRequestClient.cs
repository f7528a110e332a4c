using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using UnityEngine;

public class HttpRequestClient
{
	[DllImport ("__Internal")]
	private static extern System.IntPtr HttpRequestClient_initWithURL(string url, string key);
	[DllImport ("__Internal")]
	private static extern bool HttpRequestClient_start(System.IntPtr instance);
	[DllImport ("__Internal")]
	private static extern void HttpRequestClient_cancel(System.IntPtr instance);
	[DllImport ("__Internal")]
	private static extern bool HttpRequestClient_setMethod(System.IntPtr instance, string get_or_post);
	[DllImport ("__Internal")]
	private static extern bool HttpRequestClient_setHeader(System.IntPtr instance, string headerField, string value);
	[DllImport ("__Internal")]
	private static extern bool HttpRequestClient_setBody(System.IntPtr instance, string body);
	[DllImport ("__Internal")]
	private static extern bool HttpRequestClient_setBodyWithData(System.IntPtr instance, byte[] body);
	[DllImport ("__Internal")]
	private static extern void HttpRequestClient_release(System.IntPtr instance);
	[DllImport ("__Internal")]
	private static extern int HttpRequestClient_getRequestWork(System.IntPtr instance);
	[DllImport ("__Internal")]
	private static extern void HttpRequestClient_getResultData(ref System.IntPtr res, ref int res_size, System.IntPtr instance);
	[DllImport ("__Internal")]
	private static extern void HttpRequestClient_setEnableLogging(bool flag);
	[DllImport ("__Internal")]
	private static extern void HttpRequestClient_removeAllCachedResponses();


	/// <summary>
	/// Reset at the start of each Send call. Set when the request fails or ends without response
	/// bytes.
	/// </summary>
	bool bError					= false;
	/// <summary>
	/// Last state the native request reported. SendGet keeps polling until this is 2 or 3, and
	/// treats 3 as failure.
	/// </summary>
	int	nRequestWork			= 0;
	/// <summary>
	/// True from the first step of SendGet or SendPost until its last step; this is the flag
	/// callers wait on.
	/// </summary>
	bool bConnecting				= false;

	WWWForm wwwForm				= null;
	Hashtable httpHeaders		= null;
	public byte[] responseData	= null;   
	
	
	public DownloadDataCompletedEventHandler downloadDataCompletedDelegate;
	DownloadDataCompletedEventHandler defaultDownloadDataCompletedDelegate;

	public HttpRequestClient()  // constructor
	{
		wwwForm = new WWWForm();
		// Header table taken from the form. addHeader writes into this table, and both send paths
		// read it, so headers must be added before a Send call starts.
		httpHeaders = wwwForm.headers;
	}
	
	public void addHeader(string fieldName,String value)
	{
		httpHeaders[fieldName] = value;	
	}
	
	public void addPostField(string fieldName,String value)
	{
		wwwForm.AddField(fieldName,value);	
	}

	public System.Collections.IEnumerator SendGet(string url)
	{
		bError = false;
		bConnecting = true;
		responseData = null;

		IntPtr request = HttpRequestClient_initWithURL(url, "99");
		// Every header added so far is handed to the native request before it starts.
		foreach (DictionaryEntry de in httpHeaders)
		{
			HttpRequestClient_setHeader(request, de.Key.ToString(), de.Value.ToString());
		}
		HttpRequestClient_start(request);

		IntPtr ptrRes = IntPtr.Zero;
		int resSize = 0;
		// The state is read before the yield, so even a request that has already finished waits
		// one frame before the loop ends.
		do {
			nRequestWork = HttpRequestClient_getRequestWork(request);
			yield return null;
		} while (nRequestWork != 2 && nRequestWork != 3);

		if (nRequestWork == 3) {
			bError = true;
		}

		HttpRequestClient_getResultData(ref ptrRes, ref resSize, request);
		// A size of 0 leaves responseData null, and the check after the release turns that into an
		// error.
		if (0 < resSize) {
			responseData = new byte[resSize];
			Marshal.Copy(ptrRes, responseData, 0, resSize);
		}

		Marshal.FreeHGlobal(ptrRes);
		HttpRequestClient_release(request);


		if (isError() == false && responseData == null) {
			bError = true;
		}

		bConnecting = false;
	}
	
	public System.Collections.IEnumerator SendPost(string url, byte[] bodyData) 
	{
		bError = false;
		bConnecting = true;
		responseData = null;

		// The body is sent as given, and the shared header table goes with it; WWW with a body
		// performs a POST.
		WWW www = new WWW(url, bodyData, httpHeaders);
		
		yield return www;

		// Any WWW error text marks failure and leaves responseData null.
		if (www.error == null)
		{
			responseData = www.bytes;
		}
		else
		{
			bError = true;
		}

		if (isError() == false && responseData == null) {
			bError = true;
		}

		bConnecting = false;
	}
	
	
	private void DefaultDownloadDataCompletedDelegate(object sender,DownloadDataCompletedEventArgs e) {
		if (e.Error != null || e.Cancelled){
			bError = true;
			nRequestWork = 3;
		}else{
			responseData = e.Result;
			nRequestWork = 2;
		}
	}
	
	
	public bool isError()
	{
		return bError;
	}

	public bool isConnecting()
	{
		return bConnecting;
	}
 
	
	/// <summary>
	/// These static calls act on the native plugin as a whole, not on one request.
	/// </summary>
	public static void setEnableLogging(bool flag)
	{
		HttpRequestClient_setEnableLogging(flag);
	}
	
	public static void RemoveAllCachedResponses()
	{
		HttpRequestClient_removeAllCachedResponses();
	}
}
