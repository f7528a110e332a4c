namespace MeldavelMC.Unity
{
	/// <summary>
	/// The framework's render layers.
	/// </summary>
	public enum MCLayer
	{
		WINDOW = 9,
	}
}
