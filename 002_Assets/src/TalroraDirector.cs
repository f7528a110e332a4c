/// <summary>
/// The game's fixed settings.
/// </summary>
public static class TalroraDirector
{
	/// <summary>The layer numbers the cameras draw.</summary>
	public static class LayerSetting
	{
		/// <summary>The town map and its objects (the game camera).</summary>
		public const int Game = 9;
	}
}
