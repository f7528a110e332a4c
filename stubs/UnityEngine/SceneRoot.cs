// Part of the engine stand-in: one root GameObject of a scene in the player's scene list (its name and script types).
using System;

namespace UnityEngine
{
	public sealed class SceneRoot
	{
		public readonly string name;
		public readonly Type[] scripts;

		public SceneRoot(string name, params Type[] scripts)
		{
			this.name = name;
			this.scripts = scripts ?? new Type[0];
		}
	}
}
