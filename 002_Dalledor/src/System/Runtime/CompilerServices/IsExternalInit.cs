/*
 * Defines two empty attribute classes, each marked by the embedded attribute.
 */
using Microsoft.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
  [Embedded]
  sealed class IsUnmanagedAttribute : Attribute
  {
  }
}

namespace Microsoft.CodeAnalysis
{
  [Embedded]
  sealed class EmbeddedAttribute : Attribute
  {
  }
}
