namespace Dalledor
{
	using System;

	/// <summary>
	/// Indicates that the marked method is assertion method, i.e. it halts control flow if one of the conditions is satisfied.
	/// To set the condition, mark one of the parameters with <see cref="AssertionConditionAttribute"/> attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class AssertionMethodAttribute : Attribute
	{
		/// <summary>
		/// Takes no arguments; the halting condition comes from a marked parameter.
		/// </summary>
		public AssertionMethodAttribute() {
		}
	}
}
