/*
 * Defines two empty internal marker attributes within the assembly itself; both are excluded from
 * code coverage and marked as non-user code, so the debugger steps over them by default.
 */
namespace Microsoft.CodeAnalysis
{
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	[System.Diagnostics.DebuggerNonUserCode]
	[global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Delegate)]
	internal sealed class EmbeddedAttribute : global::System.Attribute
	{
	}
}
namespace System.Runtime.CompilerServices
{
	/// <summary>
	/// Allowed only on methods and parameters, at most once per target, and not inherited by
	/// derived members.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	[System.Diagnostics.DebuggerNonUserCode]
	[global::System.AttributeUsage(global::System.AttributeTargets.Method | global::System.AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
	internal sealed class IsUnmanagedAttribute : global::System.Attribute
	{
	}
}
