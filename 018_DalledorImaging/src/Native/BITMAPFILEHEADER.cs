using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Native
{
	/// <summary>
	/// The 14-byte header that opens a BMP file, read and written little-endian in file order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	struct BITMAPFILEHEADER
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
}
