using System;

namespace System.Runtime.CompilerServices;

/// <summary>
/// Used to indicate a type is unmanaged.
/// </summary>
/// <remarks>
/// This is a reserved type.
/// 
/// C# uses this type to enforce that <c>T</c> in <c>where T : unmanaged</c> must be an unmanaged type.
/// </remarks>
internal sealed class IsUnmanagedAttribute : Attribute
{
}
