/*
 * Declares a class-level attribute that can be applied more than once, pairing a tag name with a
 * control type; both values are stored exactly as passed to the constructor.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	internal sealed class AspChildControlTypeAttribute : Attribute
	{
		public AspChildControlTypeAttribute([NotNull] string tagName, [NotNull] Type controlType) {
			this.TagName = tagName;
			this.ControlType = controlType;
		}

		[NotNull] public string TagName { get; }
		[NotNull] public Type ControlType { get; }
	}
}
