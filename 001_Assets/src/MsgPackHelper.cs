namespace Talrora.Net
{
	/// <summary>
	/// Helpers for the answer classes.
	/// </summary>
	public static class MsgPackHelper
	{
		/// <summary>A nested list (an array of arrays) parsed into its element class.</summary>
		public static T[] ParseArrayList<T>(object[] obj) where T : IMsgPack, new()
		{
			if (obj == null)
			{
				return new T[0];
			}
			T[] list = new T[obj.Length];
			for (int i = 0; i < obj.Length; i++)
			{
				list[i] = new T();
				list[i].Parse(obj[i] as object[]);
			}
			return list;
		}
	}
}
