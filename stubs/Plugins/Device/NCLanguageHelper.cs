// Stand-in for the native language plug-in's NCLanguageHelper: the device language (the engine's, from the setting TALRORA_LANGUAGE).
using UnityEngine;

public static class NCLanguageHelper
{
	/// <summary>Japanese on a Japanese device (the default), English on any other.</summary>
	public static NCLanguage GetCurrentLanguage()
	{
		return Application.systemLanguage == SystemLanguage.Japanese ? NCLanguage.Japanese : NCLanguage.English;
	}
}
