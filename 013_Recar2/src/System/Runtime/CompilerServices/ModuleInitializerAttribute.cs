/*
 * The C# compiler recognizes this attribute by name and runs the marked method when the module
 * loads.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
internal sealed class ModuleInitializerAttribute : Attribute
{
}
