using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The start program: the player from Scene_Boot, reading typed commands (screen, tap, send, wait, quit).
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			Scenes.Register();
			Player.Start("Scene_Boot");
			Player.Run(Console.In, Console.Out);
		}
	}
}
