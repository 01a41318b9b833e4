namespace Dalledor
{
	using System;

	/// <summary>
	/// Indicates that the marked method is a pure LINQ method, i.e. it just postpones enumeration and
	/// doesn't enumerate actual IEnumerable sequence itself.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class LinqTunnelAttribute : Attribute
	{
		/// <summary>
		/// A marker only, carrying no data; its meaning lies in its presence.
		/// </summary>
		public LinqTunnelAttribute() {
		}
	}
}
