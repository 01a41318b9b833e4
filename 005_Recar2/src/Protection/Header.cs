/*
 * Fixed-layout header packed to one byte: two 8-character strings, two ints and a long, so the
 * marshalled form takes exactly 32 bytes.
 */
using System.Runtime.InteropServices;

namespace Recar2.Protection
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct Header
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string HashAlgorithm;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string CSP;

        public int SymmetricKeyLenghtBits;

        public int HashLenght;

        public long DataLenght;
    }
}
