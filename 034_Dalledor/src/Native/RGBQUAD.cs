using System.IO;
using System.Runtime.InteropServices;

namespace Native
{
	/// <summary>
	/// RGBQUAD. See RGBQUAD in MSDN for more information.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct RGBQUAD
	{
		/// <summary>
		/// The blue intensity.
		/// </summary>
		public readonly byte rgbBlue;

		/// <summary>
		/// The green intensity.
		/// </summary>
		public readonly byte rgbGreen;

		/// <summary>
		/// The red intensity.
		/// </summary>
		public readonly byte rgbRed;

		/// <summary>
		/// A reserved value.
		/// </summary>
		public readonly byte rgbReserved;

		/// <summary>
		/// Reads an <see cref="RGBQUAD"/> structure from the specified byte stream.
		/// </summary>
		/// <param name="stream">Source stream to read from.</param>
		public RGBQUAD(Stream stream)
		{
			// ReadByte returns -1 at end of stream, and the cast turns that into 255 rather than
			// raising an error.
			rgbBlue = (byte)stream.ReadByte();
			rgbGreen = (byte)stream.ReadByte();
			rgbRed = (byte)stream.ReadByte();
			rgbReserved = (byte)stream.ReadByte();
		}

		/// <summary>
		/// Reads an <see cref="RGBQUAD"/> structure from the specified binary reader.
		/// </summary>
		/// <param name="br">Source reader to read from.</param>
		public RGBQUAD(BinaryReader br)
		{
			// ReadUInt32 is little-endian, so the first byte in the stream is the low one. Bytes
			// 10, 20, 30, 0 give blue 10, green 20 and red 30.
			uint num = br.ReadUInt32();
			rgbBlue = (byte)num;
			rgbGreen = (byte)(num >> 8);
			rgbRed = (byte)(num >> 16);
			rgbReserved = (byte)(num >> 24);
		}
	}
}
