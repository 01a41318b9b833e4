/*
 * Internal attribute with no members, declared in System.Runtime.CompilerServices; it carries no
 * data.
 */
namespace System.Runtime.CompilerServices;

internal sealed class IsUnmanagedAttribute : Attribute
{
}
