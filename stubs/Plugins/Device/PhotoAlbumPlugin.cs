// Stand-in for the native photo-album plug-in: the pictures saved to the device's album, kept in a list.
using System.Collections.Generic;
using System.IO;

public static class PhotoAlbumPlugin
{
	/// <summary>The image files saved to the album, in order.</summary>
	public static readonly List<string> SavedPaths = new List<string>();

	/// <summary>Saves the image file to the album; a file that does not exist saves nothing.</summary>
	public static void SaveFromPath(string path)
	{
		if (File.Exists(path))
		{
			SavedPaths.Add(path);
		}
	}
}
