// Stand-in for UnityEngine.HideInInspector (the field is hidden in the inspector).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
