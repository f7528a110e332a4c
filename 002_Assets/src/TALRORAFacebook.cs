/*
 * Each request is a short-lived GameObject: on its first frame, Start sets the error flag, calls
 * the callback and destroys the object. The shared instance is a separate object kept across
 * scenes. IsLogin always answers false, so every request except Logout ends as an error, and
 * SilentLogin does nothing.
 */
using UnityEngine;

/// <summary>
/// Facebook 連携。この版には Facebook のセッションが無いので、ログインしていない状態として答える
/// </summary>
public class TALRORAFacebook : MonoBehaviour
{
	public enum RequestType
	{
		Logout,
		GET_FRIENDS,
		PostOnlyMessage,
		PostWithImage,
		CHARACTER_INVITE,
	}

	public delegate void DidConnectionCompletedDelegate(TALRORAFacebook facebook);

	private static TALRORAFacebook sharedFacebook;

	private RequestType requestType;
	private DidConnectionCompletedDelegate didConnectionCompleted;
	private bool bError;

	public static TALRORAFacebook GetSharedFacebookInstance()
	{
		if (sharedFacebook == null)
		{
			GameObject go = new GameObject("TALRORAFacebookShared");
			DontDestroyOnLoad(go);
			sharedFacebook = go.AddComponent<TALRORAFacebook>();
			// Disabled, so Unity never runs Start on the shared object, and it never runs a
			// request or destroys itself.
			sharedFacebook.enabled = false;
		}
		return sharedFacebook;
	}

	public static void Create(RequestType type, DidConnectionCompletedDelegate didLoad = null)
	{
		Create(type, string.Empty, string.Empty, didLoad);
	}

	public static void Create(RequestType type, string message, string imagePath, DidConnectionCompletedDelegate didLoad = null)
	{
		TALRORAFacebook facebook = new GameObject("TALRORAFacebook").AddComponent<TALRORAFacebook>();
		facebook.requestType = type;
		facebook.didConnectionCompleted = didLoad;
	}

	public static void CreateRequestInvitationWithThumbnail(RequestType type, string picture, string link, string name, string caption, string description, DidConnectionCompletedDelegate didLoad = null)
	{
		Create(type, didLoad);
	}

	/// <summary>
	/// ログイン済みか
	/// </summary>
	public bool IsLogin()
	{
		return false;
	}

	/// <summary>
	/// 保存されたセッションでログインする (セッションが無ければ何もしない)
	/// </summary>
	public void SilentLogin()
	{
	}

	public bool isError()
	{
		return bError;
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the callback can still read isError on this
	/// component.
	/// </summary>
	private void Start()
	{
		// ログアウトはログインしていなくても成功、それ以外はログインが要る
		bError = requestType != RequestType.Logout && !IsLogin();
		if (didConnectionCompleted != null)
		{
			didConnectionCompleted(this);
		}
		Destroy(gameObject);
	}
}
