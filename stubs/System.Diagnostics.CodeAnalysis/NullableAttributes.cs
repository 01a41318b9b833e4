// Stand-in for the nullable-analysis attributes that .NET Core 3+ has and that .NET Framework 4.8
// and mono lack (see shared/BUILD.md). They only mark code for the compiler's null analysis.
// NuGet's source-only package "Nullable" is not used: it also brings
// System.Diagnostics.CodeAnalysis.NotNullAttribute, which would make [NotNull] ambiguous with
// Dalledor's annotation in the files that import both namespaces; so NotNullAttribute is left out.
using System;

namespace System.Diagnostics.CodeAnalysis
{
	[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
	sealed class NotNullWhenAttribute : Attribute
	{
		public NotNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;

		public bool ReturnValue { get; }
	}

	[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
	sealed class MaybeNullWhenAttribute : Attribute
	{
		public MaybeNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;

		public bool ReturnValue { get; }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, Inherited = false)]
	sealed class MaybeNullAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property, Inherited = false)]
	sealed class AllowNullAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = true, Inherited = false)]
	sealed class NotNullIfNotNullAttribute : Attribute
	{
		public NotNullIfNotNullAttribute(string parameterName) => ParameterName = parameterName;

		public string ParameterName { get; }
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
	sealed class MemberNotNullAttribute : Attribute
	{
		public MemberNotNullAttribute(string member) => Members = new[] { member };

		public MemberNotNullAttribute(params string[] members) => Members = members;

		public string[] Members { get; }
	}
}
