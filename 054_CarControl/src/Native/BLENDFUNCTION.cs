/*
 * Win32 BLENDFUNCTION struct for alpha blending, packed with Pack = 1 into four bytes in field
 * order.
 */
using System.Runtime.InteropServices;

namespace Native
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct BLENDFUNCTION
    {
        public byte BlendOp;
        public byte BlendFlags;
        public byte SourceConstantAlpha;
        public byte AlphaFormat;
    }
}
