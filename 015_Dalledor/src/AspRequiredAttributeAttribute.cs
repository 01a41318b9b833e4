/*
 * Repeatable class-level attribute holding one attribute name string, stored unchanged by the
 * constructor and exposed read-only.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	internal sealed class AspRequiredAttributeAttribute : Attribute
	{
		public AspRequiredAttributeAttribute([NotNull] string attribute) {
			this.Attribute = attribute;
		}

		[NotNull] public string Attribute { get; }
	}
}
