namespace Dalledor
{
	using System;

	/// <summary>
	/// Indicates that IEnumerable, passed as parameter, is not enumerated.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	internal sealed class NoEnumerationAttribute : Attribute
	{
		/// <summary>
		/// A marker only, carrying no data; applies to parameters alone.
		/// </summary>
		public NoEnumerationAttribute() {
		}
	}
}
