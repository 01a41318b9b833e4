/*
 * Four-byte palette entry laid out as blue, green, red and reserved, packed to one-byte alignment
 * to match a DIB color table.
 */
using System;
using System.Runtime.InteropServices;

namespace Native
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct RGBQUAD
	{
		public readonly Byte rgbBlue;
		public readonly Byte rgbGreen;
		public readonly Byte rgbRed;
		public readonly Byte rgbReserved;

		public RGBQUAD(System.IO.Stream stream)
		{
			this.rgbBlue = (Byte)stream.ReadByte();
			this.rgbGreen = (Byte)stream.ReadByte();
			this.rgbRed = (Byte)stream.ReadByte();
			this.rgbReserved = (Byte)stream.ReadByte();
		}

		public RGBQUAD(System.IO.BinaryReader br)
		{
			// BinaryReader reads little-endian, so the lowest byte is blue: 0x00FF8040 gives blue
			// 0x40, green 0x80 and red 0xFF.
			UInt32 val = br.ReadUInt32();
			this.rgbBlue = (byte)val;
			this.rgbGreen = unchecked((byte)(val >> 8));
			this.rgbRed = unchecked((byte)(val >> 16));
			this.rgbReserved = unchecked((byte)(val >> 24));
		}
	}


}
