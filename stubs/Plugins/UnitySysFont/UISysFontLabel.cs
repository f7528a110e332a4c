// Stand-in for UnitySysFont's UISysFontLabel: an NGUI widget drawing its text with the device's fonts.
public class UISysFontLabel : UIWidget
{
	string text = string.Empty;

	/// <summary>The text shown.</summary>
	public string Text
	{
		get { return text; }
		set { text = value ?? string.Empty; }
	}

	/// <summary>The device font; empty for the system font.</summary>
	public string FontName = string.Empty;

	/// <summary>The font on iOS; empty for FontName.</summary>
	public string AppleFontName = string.Empty;

	public int FontSize = 12;

	public SysFont.Alignment Alignment = SysFont.Alignment.Center;
}
