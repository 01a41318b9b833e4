/*
 * Repeatable assembly-level attribute storing one directive string, passed to the constructor and
 * exposed read-only.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	internal sealed class RazorDirectiveAttribute : Attribute
	{
		public RazorDirectiveAttribute([NotNull] string directive) {
			this.Directive = directive;
		}

		[NotNull] public string Directive { get; }
	}
}
