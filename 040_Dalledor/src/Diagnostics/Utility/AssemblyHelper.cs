/*
 * Reads product name, title, version, and commit and compile dates from assembly attributes,
 * mostly those of the entry assembly. The product name is computed once and cached. The other
 * properties read attributes on every access and throw InvalidOperationException when there is no
 * entry assembly, whereas ProductName returns an empty string in that case.
 */
using System;
using System.Reflection;
using System.Text;
using Dalledor.Annotations;

namespace Dalledor.Diagnostics.Utility;

/// <summary>
/// Папак строковых констант, в основном работает с именем и версией сборки.
/// </summary>
internal static class AssemblyHelper
{
	[NotNull]
	public static string ProductName => AssemblyHelper._productName.Value;

	private static string? GetProductName()
	{
		var asm = Assembly.GetEntryAssembly();
		if (asm != null)
		{
			var attrs = asm.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
			if (attrs is {Length: > 0})
			{
				// Only the first AssemblyProductAttribute is used. An empty product falls through
				// to the empty-string result.
				string name = ((AssemblyProductAttribute)attrs[0]).Product;
				if (!String.IsNullOrEmpty(name))
				{
					return name;
				}
			}
		}

		return String.Empty;
	}

	private static Assembly GetEntryAssembly() => Assembly.GetEntryAssembly() ?? throw new InvalidOperationException("No entry assembly");

	[NotNull]
	public static string ProductTitle
	{
		get
		{
			var result = String.Empty;

			// Without an AssemblyTitleAttribute the result stays empty.
			var attr = Attribute.GetCustomAttribute(GetEntryAssembly(), typeof(AssemblyTitleAttribute));
			if (attr != null)
			{
				result = ((AssemblyTitleAttribute)attr).Title;
			}

			return result;
		}
	}

	[CanBeNull]
	public static DateTimeOffset? VcsCommitDate => GetVcsCommitTime(GetEntryAssembly());

	[CanBeNull]
	public static DateTimeOffset? CompileDate => GetCompileTime(GetEntryAssembly());

	[NotNull]
	public static string FullVersion => GetFullVersion(GetEntryAssembly());

	public static string AssemblyName(Assembly assembly)
	{
		// A null assembly name becomes an empty string.
		return assembly.GetName().Name ?? "";
	}

	[NotNull]
	public static string GetFullVersion(Assembly assembly)
	{
		Verify.Argument.IsNotNull(assembly, nameof(assembly));

		string? configuration = String.Empty;

		var attr = Attribute.GetCustomAttribute(assembly, typeof(AssemblyConfigurationAttribute));
		if (attr != null)
		{
			configuration = ((AssemblyConfigurationAttribute)attr).Configuration;
		}

		var v = assembly.GetName().Version;
		if (v == null)
		{
			// Without a version, only the configuration is returned, or an empty string.
			return configuration ?? "";
		}
		var result = new StringBuilder($"{v.Major}.{v.Minor}.{v.Build}");

		if (!String.IsNullOrEmpty(configuration))
		{
			result.Append($"-{configuration}");
		}

		if (v.Revision != 0)
		{
			result.Append($" (build {v.Revision})");
		}

		return result.ToString();
	}

	[CanBeNull]
	public static DateTimeOffset? GetVcsCommitTime(Assembly assembly)
	{
		// The as-cast yields null when the attribute is absent, so the result is null rather than
		// an exception.
		var attr = Attribute.GetCustomAttribute(assembly, typeof(AssemblyVcsCommitDateAttribute)) as AssemblyVcsCommitDateAttribute;
		return attr?.CommitDate;
	}

	[CanBeNull]
	public static DateTimeOffset? GetCompileTime(Assembly assembly)
	{
		var attr = Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompileDateAttribute)) as AssemblyCompileDateAttribute;
		// The result is null when the assembly has no compile-date attribute.
		return attr?.CompileDate;
	}

	#region [Private]
	/// <summary>
	/// Lazy's default thread-safety mode runs GetProductName only once, even under concurrent first
	/// access.
	/// </summary>
	private static readonly Lazy<string> _productName = new(GetProductName);
	#endregion
}
