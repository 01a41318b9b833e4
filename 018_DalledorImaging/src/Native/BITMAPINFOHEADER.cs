/*
 * Reads and writes the 40-byte BMP info header through BinaryReader and BinaryWriter, field by
 * field in declaration order and little-endian. The constructor and Write use the same order, so
 * reading a header and then calling Write gives the same bytes back.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Native
{
	/// <summary>
	/// The 40-byte DIB info header (GDI's layout), read and written little-endian in file order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	struct BITMAPINFOHEADER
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
			// The compression code takes four bytes in the file. Casting through UInt32 here and
			// in Write keeps that width, whatever the enum's underlying type is.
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
}
