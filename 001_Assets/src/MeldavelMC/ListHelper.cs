using System.Collections.Generic;

namespace MeldavelMC.Unity
{
	/// <summary>
	/// A List used as a stack.
	/// </summary>
	public static class ListHelper
	{
		public static void Push<T>(this List<T> list, T item)
		{
			list.Add(item);
		}

		/// <summary>Removes and returns the last item (default when empty).</summary>
		public static T Pop<T>(this List<T> list)
		{
			if (list.Count == 0)
			{
				return default(T);
			}
			T item = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			return item;
		}
	}
}
