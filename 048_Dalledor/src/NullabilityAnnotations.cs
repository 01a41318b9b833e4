using System;

namespace Dalledor
{
	/// <summary>
	/// The value of the marked element could never be <c>null</c>.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
		AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event |
		AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.GenericParameter)]
	sealed class NotNullAttribute : Attribute
	{
	}

	/// <summary>
	/// The value of the marked element could be <c>null</c> sometimes, so checking for <c>null</c>
	/// is required before its usage.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
		AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event |
		AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.GenericParameter)]
	sealed class CanBeNullAttribute : Attribute
	{
	}

	/// <summary>
	/// The items of the marked collection, or the result of the marked task, are never <c>null</c>.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
		AttributeTargets.Delegate | AttributeTargets.Field)]
	sealed class ItemNotNullAttribute : Attribute
	{
	}

	/// <summary>
	/// The marked method builds a string by a format pattern and optional arguments; the parameter
	/// that holds the pattern is named by <see cref="FormatParameterName"/>.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Constructor | AttributeTargets.Method |
		AttributeTargets.Property | AttributeTargets.Delegate)]
	sealed class StringFormatMethodAttribute : Attribute
	{
		/// <param name="formatParameterName">The name of the format string parameter.</param>
		public StringFormatMethodAttribute([NotNull] string formatParameterName)
		{
			FormatParameterName = formatParameterName;
		}

		[NotNull]
		public string FormatParameterName { get; }
	}

	/// <summary>
	/// The marked symbol is used implicitly (by reflection, in an external library, ...), so it
	/// must not be reported as unused.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	sealed class UsedImplicitlyAttribute : Attribute
	{
	}

	/// <summary>
	/// The marked symbol is a part of the public API and must not be removed as unused.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, Inherited = false)]
	sealed class PublicAPIAttribute : Attribute
	{
	}
}
