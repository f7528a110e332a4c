// Stand-in for UnityEngine.Input (the device's touch, mouse and keys: nothing is pressed; the player taps through messages).
using System;

namespace UnityEngine
{
	/// <summary>Touch, mouse and keyboard state: no finger, button or key is ever down.</summary>
	public static class Input
	{
		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentOutOfRangeException("index", "Index out of bounds.");
		}
	}
}
