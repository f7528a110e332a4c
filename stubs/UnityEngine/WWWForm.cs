// Stand-in for UnityEngine.WWWForm (a url-encoded form for WWW posts).
using System.Collections;
using System.Text;

namespace UnityEngine
{
	/// <summary>Form fields for a WWW post, sent url-encoded.</summary>
	public sealed class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			AddField(fieldName, value, Encoding.UTF8);
		}

		public void AddField(string fieldName, string value, Encoding e)
		{
			if (body.Length > 0)
			{
				body.Append('&');
			}
			body.Append(WWW.EscapeURL(fieldName, e)).Append('=').Append(WWW.EscapeURL(value ?? "", e));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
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

		/// <summary>The encoded body.</summary>
		public byte[] data
		{
			get { return Encoding.ASCII.GetBytes(body.ToString()); }
		}
	}
}
