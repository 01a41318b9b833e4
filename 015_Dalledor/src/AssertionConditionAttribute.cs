/*
 * Parameter-level attribute holding one AssertionConditionType value, set once in the constructor
 * and exposed read-only.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Parameter)]
	internal sealed class AssertionConditionAttribute : Attribute
	{
		public AssertionConditionAttribute(AssertionConditionType conditionType) {
			this.ConditionType = conditionType;
		}

		public AssertionConditionType ConditionType { get; }
	}
}
