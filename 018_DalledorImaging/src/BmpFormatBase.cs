using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Base of the BMP readers and writers: the file and info headers of the format, read and
    /// written little-endian field by field in their file order.
    /// </summary>
    public abstract class BmpFormatBase
    {
        /// <summary>Red and green masks of the 16bpp 5-5-5 and 5-6-5 layouts.</summary>
        protected const UInt32 R_MASK_555 = 0x7C00;
        protected const UInt32 G_MASK_555 = 0x03E0;
        protected const UInt32 R_MASK_565 = 0xF800;
        protected const UInt32 G_MASK_565 = 0x07E0;

        /// <summary>
        /// Bitmap compression codes of the info header; RGB is zero, meaning uncompressed.
        /// </summary>
        protected internal enum DibCompression : uint
        {
            RGB = 0,
            RLE8 = 1,
            RLE4 = 2,
            BITFIELDS = 3,
            JPEG = 4,
            PNG = 5,
        }

        /// <summary>
        /// The 14-byte header that opens a BMP file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        protected internal struct BITMAPFILEHEADER
        {
            /// <summary>"BM" read as a little-endian 16-bit value.</summary>
            public const UInt16 BMP_MAGIC_COOKIE = 0x4D42;

            public UInt16 bfType;
            public int bfSize;
            public Int16 bfReserved1;
            public Int16 bfReserved2;
            public int bfOffBits;

            public BITMAPFILEHEADER(BinaryReader br)
            {
                bfType = br.ReadUInt16();
                bfSize = br.ReadInt32();
                bfReserved1 = br.ReadInt16();
                bfReserved2 = br.ReadInt16();
                bfOffBits = br.ReadInt32();
            }

            public void Write(BinaryWriter bw)
            {
                bw.Write(bfType);
                bw.Write(bfSize);
                bw.Write(bfReserved1);
                bw.Write(bfReserved2);
                bw.Write(bfOffBits);
            }
        }

        /// <summary>
        /// The 40-byte info header that follows the file header.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        protected internal struct BITMAPINFOHEADER
        {
            public UInt32 biSize;
            public int biWidth;
            public int biHeight;
            public Int16 biPlanes;
            public Int16 biBitCount;
            public DibCompression biCompression;
            public UInt32 biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public UInt32 biClrUsed;
            public UInt32 biClrImportant;

            public BITMAPINFOHEADER(BinaryReader br)
            {
                biSize = br.ReadUInt32();
                biWidth = br.ReadInt32();
                biHeight = br.ReadInt32();
                biPlanes = br.ReadInt16();
                biBitCount = br.ReadInt16();
                biCompression = (DibCompression)br.ReadUInt32();
                biSizeImage = br.ReadUInt32();
                biXPelsPerMeter = br.ReadInt32();
                biYPelsPerMeter = br.ReadInt32();
                biClrUsed = br.ReadUInt32();
                biClrImportant = br.ReadUInt32();
            }

            public void Write(BinaryWriter bw)
            {
                bw.Write(biSize);
                bw.Write(biWidth);
                bw.Write(biHeight);
                bw.Write(biPlanes);
                bw.Write(biBitCount);
                bw.Write((UInt32)biCompression);
                bw.Write(biSizeImage);
                bw.Write(biXPelsPerMeter);
                bw.Write(biYPelsPerMeter);
                bw.Write(biClrUsed);
                bw.Write(biClrImportant);
            }
        }

        protected BmpFormatBase()
        {
        }
    }
}
