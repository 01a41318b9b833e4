/*
 * Repeatable assembly-level attribute storing one namespace name string from its constructor,
 * exposed read-only.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	internal sealed class RazorImportNamespaceAttribute : Attribute
	{
		public RazorImportNamespaceAttribute([NotNull] string name) {
			this.Name = name;
		}

		[NotNull] public string Name { get; }
	}
}
