// Stand-in for the native pasteboard plug-in: the device's pasteboard, kept in memory.
public static class PasteBoardPlugin
{
	/// <summary>The name of the pasteboard that SetImage puts images on, handed to other apps in their URL.</summary>
	public const string ImagePasteboardName = "talrora.pasteboard.image";

	/// <summary>The text on the general pasteboard.</summary>
	public static string Text { get; private set; }

	/// <summary>The file of the image on the image pasteboard.</summary>
	public static string ImagePath { get; private set; }

	public static void Set(string text)
	{
		Text = text;
	}

	/// <summary>Puts the image file on the image pasteboard and answers that pasteboard's name.</summary>
	public static string SetImage(string path)
	{
		ImagePath = path;
		return ImagePasteboardName;
	}
}
