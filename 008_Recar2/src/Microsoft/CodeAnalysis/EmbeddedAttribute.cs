/*
 * Declares an empty, sealed, internal attribute class with no members.
 */
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
