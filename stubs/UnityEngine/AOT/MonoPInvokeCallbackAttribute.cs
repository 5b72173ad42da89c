// Stand-in for Unity's engine: the AOT attribute that marks a static method as a callback native code calls.
using System;

namespace AOT
{
	/// <summary>Marks a method native code calls back through a delegate of the given type.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}
}
