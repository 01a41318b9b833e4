/*
 * Managed mirror of the Win32 ABC character-width structure, laid out sequentially as three ints.
 */
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
namespace Native
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct ABC
    {
        public int abcA;
        public int abcB;
        public int abcC;
    }

}
