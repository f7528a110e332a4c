/*
 * Each request is its own GameObject, and its Start coroutine uses one Twitter client shared by
 * all requests. A Logout request signs out and reports no error. Any other request signs in if
 * needed, waits for the login to settle and then sends its HTTP request. In both cases the
 * coroutine then calls the callback and destroys its object.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Twitter 連携 (ログイン・ログアウト・フォローID取得・投稿・招待)
/// </summary>
public class TALRORATwitter : MonoBehaviour
{
	public enum RequestType
	{
		Logout,
		GET_FRIENDS_ID,
		PostOnlyMessage,
		PostWithImage,
		IDEA_PORT_INVITE,
	}

	public delegate void DidConnectionCompletedDelegate(TALRORATwitter twitter);

	/// <summary>
	/// Built once on first use, so the login state carries over from one request to the next.
	/// </summary>
	private static Twitter sharedTwitter;

	private RequestType requestType;
	private string message;
	private string imagePath;
	private DidConnectionCompletedDelegate didConnectionCompleted;
	private bool bError;

	/// <summary>
	/// 共有の Twitter
	/// </summary>
	public static Twitter GetSharedTwitterInstance()
	{
		if (sharedTwitter == null)
		{
			sharedTwitter = new Twitter();
			sharedTwitter.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", "talrora://twitter", "talrora_twitter");
		}
		return sharedTwitter;
	}

	public static void Create(RequestType type, DidConnectionCompletedDelegate didLoad = null)
	{
		Create(type, string.Empty, string.Empty, didLoad);
	}

	public static void Create(RequestType type, string message, string imagePath, DidConnectionCompletedDelegate didLoad = null)
	{
		TALRORATwitter twitter = new GameObject("TALRORATwitter").AddComponent<TALRORATwitter>();
		twitter.requestType = type;
		twitter.message = message;
		twitter.imagePath = imagePath;
		twitter.didConnectionCompleted = didLoad;
	}

	public bool isError()
	{
		return bError;
	}

	private IEnumerator Start()
	{
		Twitter twitter = GetSharedTwitterInstance();
		if (requestType == RequestType.Logout)
		{
			twitter.signOut();
		}
		else if (!twitter.IsLogin())
		{
			twitter.signIn();
			// The coroutine polls once a frame while the login is still at Start; any final status
			// other than Login counts as a failure.
			while (twitter.getLoginWork() == Twitter.LoginStatus.Start)
			{
				yield return null;
			}
			bError = twitter.getLoginWork() != Twitter.LoginStatus.Login;
		}
		// A failed sign-in skips the HTTP request, and Logout never sends one.
		if (!bError && requestType != RequestType.Logout)
		{
			Hashtable parameters = new Hashtable();
			parameters["status"] = message;
			// Yielding on StartCoroutine waits for the whole request to finish before isError is
			// read. The last argument is true only when an image path was given.
			yield return StartCoroutine(twitter.SendHttpRequest(RequestUrl(), parameters, RequestHttpType(), !string.IsNullOrEmpty(imagePath)));
			bError = twitter.isError();
		}
		if (didConnectionCompleted != null)
		{
			didConnectionCompleted(this);
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Every type except GET_FRIENDS_ID and PostWithImage, such as PostOnlyMessage or
	/// IDEA_PORT_INVITE, goes to the plain status-update endpoint.
	/// </summary>
	private string RequestUrl()
	{
		switch (requestType)
		{
		case RequestType.GET_FRIENDS_ID:
			return "https://api.twitter.com/1.1/friends/ids.json";
		case RequestType.PostWithImage:
			return "https://api.twitter.com/1.1/statuses/update_with_media.json";
		default:
			return "https://api.twitter.com/1.1/statuses/update.json";
		}
	}

	/// <summary>
	/// Only the friend-ID lookup is a GET; every other request is a POST.
	/// </summary>
	private int RequestHttpType()
	{
		return requestType == RequestType.GET_FRIENDS_ID ? Twitter.HTTP_REQUEST_TYPE_GET : Twitter.HTTP_REQUEST_TYPE_POST;
	}
}
