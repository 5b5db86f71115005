// Stand-in for Unity's RequireComponent attribute: AddComponent adds the required types first.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		Type first;
		Type second;

		public RequireComponent(Type requiredComponent) { first = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { first = requiredComponent; second = requiredComponent2; }

		internal Type[] Types()
		{
			return second == null ? new Type[] { first } : new Type[] { first, second };
		}
	}
}
