/*
 * Signs and sends Twitter API requests with OAuth 1.0 HMAC-SHA1, and drives sign-in through a
 * native plugin. init must run first: it stores the keys and callback on this instance and creates
 * the native plugin, which every instance shares through a static handle. The plugin supplies the
 * access token and secret used in the Authorization header. SendHttpRequest builds a form or
 * multipart body, runs an HttpRequestClient coroutine and waits for it. It then leaves the body
 * text in responseJsonData and the outcome in isError().
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using UnityEngine;
using MeldavelMC.Unity;

public class Twitter {
	[DllImport ("__Internal")]
	private static extern System.IntPtr KKTwitter_initWithParentView(string _consumerKey,string _consumerSecret);
	[DllImport ("__Internal")]
	private static extern void KKTwitter_signIn(System.IntPtr instance,string _callbackUrl,string _keychainName);
	[DllImport ("__Internal")]
	private static extern void KKTwitter_signOut(System.IntPtr instance,string _keychainName);
	[DllImport ("__Internal")]
	private static extern int KKTwitter_nLoginWork(System.IntPtr instance);
	[DllImport ("__Internal")]
	private static extern string KKTwitter_getAccessToken(System.IntPtr instance);
	[DllImport ("__Internal")]
	private static extern string KKTwitter_getAccessSecret(System.IntPtr instance);

	[DllImport ("__Internal")]
	private static extern bool KKTwitter_IsLogin(System.IntPtr instance,string _keychainName);

	/// <summary>
	/// getLoginWork never returns None, because any native code other than 1 to 5 maps to Error.
	/// </summary>
	public enum LoginStatus {
		None = 0,	
		Start,
		Login,
		Error,
		Cancel,
		Logout
	}
	
	public const int HTTP_REQUEST_TYPE_GET = 1;
	public const int HTTP_REQUEST_TYPE_POST = 2;
		
	static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	/// <summary>
	/// Zero until the first init; every native call in this class passes this handle.
	/// </summary>
	static IntPtr twitterPlugin	    = IntPtr.Zero;

	private bool bError                 = false;

	public string responseJsonData      = null;

	public Twitter() {
	}

	string consumerKey;
	string consumerSecret;
	string callbackURL;
	string keychainName;

	public void init(string _consumerKey,string _consumerSecret,string _callbackURL,string _keychainName)
	{
		consumerKey 	= _consumerKey;
		consumerSecret 	= _consumerSecret;	
		callbackURL		= _callbackURL;
		keychainName  	= _keychainName;

		// Only the first init creates the plugin. Later calls with other keys keep the existing
		// plugin but still change the keys this instance signs with.
		if (twitterPlugin == IntPtr.Zero) {
			twitterPlugin = KKTwitter_initWithParentView(consumerKey,consumerSecret);
		}	
	}
	
	public void signIn()
	{		
		KKTwitter_signIn(twitterPlugin, this.callbackURL, keychainName);	
	}

	public void signOut()
	{
		KKTwitter_signOut(twitterPlugin, keychainName);
	}
	
	public LoginStatus getLoginWork()
	{
		int nwork = KKTwitter_nLoginWork(twitterPlugin);

		switch(nwork)
		{
		case 1: return LoginStatus.Start;
		case 2: return LoginStatus.Login;
		case 3: return LoginStatus.Error;
		case 4: return LoginStatus.Cancel;
		case 5: return LoginStatus.Logout;
		}

		return LoginStatus.Error;
	}

	public string getAccessToken()
	{
		return KKTwitter_getAccessToken(twitterPlugin);
	}
	
	public string getAccessSecret()
	{
		return KKTwitter_getAccessSecret(twitterPlugin);
	}
	
	public bool IsLogin()
	{
		return KKTwitter_IsLogin(twitterPlugin, keychainName);
	}



	/// <summary>
	/// httpRequestType must be HTTP_REQUEST_TYPE_GET or HTTP_REQUEST_TYPE_POST. Any other value
	/// ends the coroutine at once with no error and a null response. With bMultiPartForm set,
	/// parameters must not be null, and only string values and byte arrays keyed as
	/// "media[],filename" reach the body.
	/// </summary>
	public IEnumerator SendHttpRequest(string baseUrl, Hashtable parameters, int httpRequestType, bool bMultiPartForm = false)
	{  
		bError = false;
		responseJsonData = null;
		string httpMethod = string.Empty;
		string url = baseUrl;
		
		switch (httpRequestType)
		{
			case HTTP_REQUEST_TYPE_GET:
				// The query string goes only on the sent URL. The signature is computed over
				// baseUrl, and the parameters are signed separately.
				url = url + "?" + Twitter.encodeUrl(parameters);
				httpMethod = "GET";
				break;
				
			case HTTP_REQUEST_TYPE_POST:
				httpMethod = "POST";
				break;

			default:
				yield break;	
		}

		//Create OAuth Parameters
		Hashtable oAuthParameters = new Hashtable();
		oAuthParameters["oauth_consumer_key"] = this.consumerKey;
		oAuthParameters["oauth_nonce"] = this.generateNonce();
		oAuthParameters["oauth_signature_method"] = "HMAC-SHA1";
		oAuthParameters["oauth_timestamp"] = this.getUnixTime().ToString();
		oAuthParameters["oauth_token"] =  this.getAccessToken();
		oAuthParameters["oauth_version"] = "1.0";
			
		// Multipart body fields are left out of the signature, while form and query parameters are
		// included.
		if (!bMultiPartForm){
			//Calculate Signature
			oAuthParameters["oauth_signature"] = this.generateSignature(baseUrl, parameters, oAuthParameters,httpMethod);
		} else {
			//Calculate Signature
			oAuthParameters["oauth_signature"] = this.generateSignature(baseUrl, null, oAuthParameters,httpMethod);
		}
		string authHeader = this.generateOAuthHeaders(oAuthParameters);


		HttpRequestClient client = new HttpRequestClient();
		List<byte> bodyData = null;   
		client.addHeader("Authorization", authHeader);

		if (!bMultiPartForm) {
			client.addHeader("Content-Type", "application/x-www-form-urlencoded");
		} else {
			string boundary = "3i2ndDfv2rTHiSisAbouNdArYfORhtTPEefj3q2f";
			client.addHeader("Content-Type", "multipart/form-data; boundary=" + boundary);
		
			Hashtable dataParameters = new Hashtable();
			// Byte-array values are set aside for file parts, and string values are written as
			// plain fields next.
			foreach (DictionaryEntry param in parameters){
				if (param.Value is byte[])  dataParameters.Add(param.Key, param.Value);
			}


			bodyData = new List<byte>();
			bodyData.AddRange(System.Text.Encoding.UTF8.GetBytes(string.Format("--{0}\r\n",boundary)));
			
			foreach (DictionaryEntry param in parameters){
				if (!(param.Value is string)) continue;
				
				bodyData.AddRange(System.Text.Encoding.UTF8.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}",
                                                                 System.Convert.ToString(param.Key),
                                                                 System.Convert.ToString(param.Value)))); 
				
				bodyData.AddRange(System.Text.Encoding.UTF8.GetBytes(string.Format("\r\n--{0}\r\n",boundary)));
			}

			int index = 0;
			int length = dataParameters.Count;
			foreach (DictionaryEntry dataParam in dataParameters){
				index++;
				// A file key holds the field name and the file name separated by a comma, so
				// "media[],photo.png" gives name "media[]" and filename "photo.png". Keys that
				// don't start with media[] or lack a file name are skipped.
				string[] key = System.Convert.ToString(dataParam.Key).Split(',');
				
				if (key.Length == 0)  continue;

				if ((2<=key.Length) && (string.Compare("media[]", key[0]) == 0)) {
					string name = key[0];
					string filename = key[1];
					
					bodyData.AddRange(System.Text.Encoding.UTF8.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n",name,filename)));
					bodyData.AddRange(System.Text.Encoding.UTF8.GetBytes(string.Format("Content-Type: application/octet-stream\r\n\r\n")));
					bodyData.AddRange((byte[])dataParam.Value);
					
					// index counts every byte-array entry, and the closing boundary with its two
					// trailing dashes goes after the part whose position equals that count.
					if (length > index){
						bodyData.AddRange(System.Text.Encoding.UTF8.GetBytes(string.Format("\r\n--{0}\r\n",boundary)));
					} else {
						bodyData.AddRange(System.Text.Encoding.UTF8.GetBytes(string.Format("\r\n--{0}--\r\n",boundary)));
					}
				}
			}
		}

		switch (httpRequestType)
		{
		case HTTP_REQUEST_TYPE_GET:
			MCCoroutineObject.ExecCoroutine(client.SendGet(url));
			break;
		
		case HTTP_REQUEST_TYPE_POST:
			if (!bMultiPartForm){
				MCCoroutineObject.ExecCoroutine(client.SendPost(url,System.Text.Encoding.UTF8.GetBytes(Twitter.encodeUrl(parameters))));
			} else {

				MCCoroutineObject.ExecCoroutine(client.SendPost(url,bodyData.ToArray()));
			}
			break;	
		}

		// Waits one frame at a time until the client clears its connecting flag.
		while(client.isConnecting()){
			yield return null;	
		}	


		bError = client.isError();
		if (isError()) yield break;

		if (client.responseData == null) {
			bError = true;
			yield break;	
		}

		// The body text stays in responseJsonData even when the checks below then report an error.
		responseJsonData = System.Text.Encoding.UTF8.GetString(client.responseData);
		
		if (responseJsonData == null){
			bError = true;
			yield break;	
		}

		// errors
		object decodedResponseJsonData = MiniJSON.JsonDecode(responseJsonData);
		if (decodedResponseJsonData is Hashtable){
			Hashtable resHastable = (Hashtable)decodedResponseJsonData;
			if (resHastable.ContainsKey("errors")){
				bError = true;
				yield break;	
			}
		}		
	}

	public bool isError()
	{
		return bError;
	}

	/// <summary>
	/// Percent-encodes for OAuth: escapes the data string, uppercases the hex pairs, also escapes (
	/// ) $ ! * ' and leaves ~ unescaped. For example, "a b!" becomes "a%20b%21". Null or empty
	/// input gives an empty string.
	/// </summary>
	private static string encodeUrl(string value)
	{
		if (String.IsNullOrEmpty(value)) return string.Empty;  
		value = Uri.EscapeDataString(value);		
		value = Regex.Replace(value, "(%[0-9a-f][0-9a-f])", c => c.Value.ToUpper());
		value = value.Replace("(", "%28").Replace(")", "%29").Replace("$", "%24").Replace("!", "%21").Replace("*", "%2A").Replace("'", "%27");
		value = value.Replace("%7E", "~");
		return value;
	}
	
	/// <summary>
	/// Joins key=value pairs with &amp; in the table's enumeration order. It is used for the query
	/// string and the form body, not for signing.
	/// </summary>
	public static string encodeUrl(Hashtable parameters)
	{
		if (parameters == null) return string.Empty; 
		var builder = new StringBuilder();
		bool firstLoop = true;
		foreach (DictionaryEntry entry in parameters)
		{
			if (firstLoop)
			{
				firstLoop = false;
			}
			else
            {
                builder.Append("&");
			}
			
			builder.Append(Twitter.encodeUrl(entry.Key.ToString()) + "=" + Twitter.encodeUrl(entry.Value.ToString()));
		}
		return builder.ToString();
	}

	/// <summary>
	/// Builds the parameter string for the signature base. Pairs are encoded, sorted by encoded key
	/// and oauth_signature is skipped. Two keys that encode to the same text make Add throw.
	/// </summary>
	public static string encodeParameters(Hashtable parameters)
	{
		if (parameters == null) return string.Empty;
		SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
		Hashtable exceptions = new Hashtable();
		exceptions.Add("oauth_signature",string.Empty);
		
		foreach (DictionaryEntry entry in parameters)
		{
			if (exceptions.ContainsKey (entry.Key)) continue;
			dic.Add(encodeUrl(entry.Key.ToString()), encodeUrl(entry.Value.ToString()));
		}

		var builder = new StringBuilder();
		bool firstLoop = true;
		foreach (KeyValuePair<string, string> entry in dic)
		{
			if (firstLoop)
			{
				firstLoop = false;
			}
			else
            {
                builder.Append("&");
            }
			builder.Append(entry.Key.ToString() + "=" + entry.Value.ToString());
		}

		return builder.ToString();
	}
	
	public string generateNonce()
	{
		// Random value from 123400 up to int.MaxValue, written as uppercase hex.
		return new System.Random().Next(123400, int.MaxValue).ToString("X", CultureInfo.InvariantCulture);
	}
	
	public long getUnixTime()
	{
		// Whole seconds since the Unix epoch in UTC; the cast drops the fraction.
		return (long)(System.DateTime.UtcNow - UnixEpoch).TotalSeconds;    	
	}
	
	public string generateSignature (string url, Hashtable parameters, Hashtable oAuthParameters, string httpMethod)
	{
		// Copies the OAuth fields and adds the request parameters. A parameter named like an OAuth
		// field makes Add throw.
		Hashtable signatureBaseStringParameters = new Hashtable(oAuthParameters);
		if (parameters != null) {
			foreach (DictionaryEntry entry in parameters)
			{
				signatureBaseStringParameters.Add(entry.Key, entry.Value);
			}
		}
		
		string signatureBaseString = Twitter.encodeParameters(signatureBaseStringParameters);
		// The parameter string is encoded a second time as a whole, so "a=b&c=d" becomes
		// "a%3Db%26c%3Dd".
		string signatureBaseStringTemplate = httpMethod + "&" + Twitter.encodeUrl(url) + "&" + Twitter.encodeUrl(signatureBaseString); 
		// The signing key is the consumer secret and the plugin's access secret, joined by &.
		string compositeKey = Twitter.encodeUrl(this.consumerSecret) + "&" + WWW.EscapeURL(this.getAccessSecret());
		HMACSHA1 hasher = new HMACSHA1(Encoding.ASCII.GetBytes(compositeKey));
		byte[] hashBytes = hasher.ComputeHash(Encoding.ASCII.GetBytes(signatureBaseStringTemplate));
		return Convert.ToBase64String(hashBytes);		
	}

	/// <summary>
	/// Produces "OAuth " followed by key="value" pairs separated by ", ", sorted by key, with each
	/// part percent-encoded and oauth_signature included.
	/// </summary>
	public string generateOAuthHeaders (Hashtable oAuthParameters)
	{
		if (oAuthParameters == null) return string.Empty;
		SortedDictionary<string, string> dic = new SortedDictionary<string, string>();
		
		foreach (DictionaryEntry entry in oAuthParameters)
		{
			dic.Add(entry.Key.ToString(), entry.Value.ToString());
		}

		var builder = new StringBuilder();
		bool firstLoop = true;
		builder.Append("OAuth ");
		
		foreach (KeyValuePair<string, string> entry in dic)
		{
			if (firstLoop)
			{
				firstLoop = false;
			}
			else
            {
                builder.Append(", ");
            }
			builder.Append(Twitter.encodeUrl(entry.Key.ToString()) + "=\"" + Twitter.encodeUrl(entry.Value.ToString()) + "\"");
		}

		return builder.ToString();
	}
}
