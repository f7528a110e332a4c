// Stand-in for UnityEngine.WWWForm (a form for WWW posts; the game sends its body itself, so the fields are not kept).
using System.Collections;

namespace UnityEngine
{
	/// <summary>Form fields for a WWW post.</summary>
	public sealed class WWWForm
	{
		public void AddField(string fieldName, string value)
		{
		}

		/// <summary>The headers to send with the form (a new table each time).</summary>
		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}
	}
}
