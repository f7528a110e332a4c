// Stand-in for the native language plug-in's NCLanguage enum (the device languages the game tells apart).
/// <summary>Device language; the number is the language_id sent to the server.</summary>
public enum NCLanguage
{
	Japanese = 0,
	English = 1,
}
