// Stand-in for UnitySysFont's SysFont (its text alignment).
public class SysFont
{
	public enum Alignment
	{
		Left = 0,
		Center = 1,
	}
}
