/*
 * Opaque 8-byte struct marked NativeCppClass, whose one private long exactly fills its declared
 * Size.
 */
using System.Runtime.InteropServices;

namespace ImplementationDetails
{
    [System.Runtime.CompilerServices.NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct LanguageSupport
    {
        private long data;
    }
}
