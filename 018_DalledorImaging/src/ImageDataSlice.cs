/*
 * Describes one plane of image memory: its start pointer, the byte distance between rows and its
 * role; Unused, with zero pointer, zero stride and role None, fills empty slots.
 */
using System;

namespace Dalledor.Imaging
{
    public readonly struct ImageDataSlice
    {
        public ImageDataSlice(IntPtr pointer, Int32 stride)
        {
            Pointer = pointer;
            Stride  = stride;
            Role    = ImageDataSliceRole.Unknown;
        }
        public ImageDataSlice(IntPtr pointer, Int32 stride, ImageDataSliceRole role)
        {
            Pointer = pointer;
            Stride  = stride;
            Role    = role;
        }

        public IntPtr Pointer { get; }
        public Int32 Stride { get; }
        public ImageDataSliceRole Role { get; }

        public static ImageDataSlice Unused { get; } = new ImageDataSlice(IntPtr.Zero, 0, ImageDataSliceRole.None);
    }
}
