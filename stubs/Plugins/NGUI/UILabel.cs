// Stand-in for NGUI 2.x UILabel: a text label (nothing is drawn).
public class UILabel : UIWidget
{
	string mText = "";

	/// <summary>The label's text; null leaves it as it is, as NGUI does.</summary>
	public string text
	{
		get { return mText; }
		set
		{
			if (value != null)
			{
				mText = value;
			}
		}
	}
}
