// Stand-in for NGUI 2.x NGUITools: the helpers the game calls (sound volume, sounds that play nothing, hierarchy look-ups).
using UnityEngine;

public static class NGUITools
{
	/// <summary>The sound effect volume, kept in PlayerPrefs ("Sound") as NGUI does.</summary>
	public static float soundVolume
	{
		get { return PlayerPrefs.GetFloat("Sound", 1f); }
		set { PlayerPrefs.SetFloat("Sound", value); }
	}

	/// <summary>Plays nothing: there is no sound device, so no source is playing.</summary>
	public static AudioSource PlaySound(AudioClip clip)
	{
		return PlaySound(clip, 1f, 1f);
	}

	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		return null;
	}

	/// <summary>Whether the object is active in the hierarchy.</summary>
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>The component of that type on the object or its nearest parent that has one.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T[] found = t.gameObject.GetComponents<T>();
			if (found.Length > 0)
			{
				return found[0];
			}
		}
		return go.GetComponent<T>();
	}
}
