// Stand-in for Unity's ExecuteInEditMode attribute (there is no editor here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
