// Stand-in for the native pasteboard plug-in: nothing is kept.
public static class PasteBoardPlugin
{
	/// <summary>The name of the pasteboard that SetImage puts images on, handed to other apps in their URL.</summary>
	public const string ImagePasteboardName = "talrora.pasteboard.image";

	public static void Set(string text)
	{
	}

	/// <summary>Answers the image pasteboard's name.</summary>
	public static string SetImage(string path)
	{
		return ImagePasteboardName;
	}
}
