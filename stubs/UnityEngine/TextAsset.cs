// Stand-in for UnityEngine.TextAsset (a text file asset: its bytes and their UTF-8 text).
using System.Text;

namespace UnityEngine
{
	/// <summary>A text asset: the raw bytes and the text they hold.</summary>
	public class TextAsset : Object
	{
		byte[] content;

		public TextAsset() : this(new byte[0])
		{
		}

		public TextAsset(byte[] bytes)
		{
			content = bytes ?? new byte[0];
		}

		public byte[] bytes
		{
			get { return (byte[])content.Clone(); }
		}

		/// <summary>The bytes read as UTF-8 (a byte-order mark is dropped).</summary>
		public string text
		{
			get
			{
				int skip = content.Length >= 3 && content[0] == 0xEF && content[1] == 0xBB && content[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(content, skip, content.Length - skip);
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
