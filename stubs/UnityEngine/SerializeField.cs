// Stand-in for UnityEngine.SerializeField (the field is saved with the scene or prefab).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
