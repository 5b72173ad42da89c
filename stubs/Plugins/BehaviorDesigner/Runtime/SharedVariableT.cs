// Stand-in for Behavior Designer's typed shared variable.
namespace BehaviorDesigner.Runtime
{
	/// <summary>A tree variable holding a value of type T.</summary>
	public abstract class SharedVariable<T> : SharedVariable
	{
		public T Value { get; set; }

		public override void SetValue(object value)
		{
			Value = (T)value;
		}
	}
}
