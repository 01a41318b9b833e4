/*
 * Supplies the PNG format's size reading from header bytes and its file extension check.
 */
using System;
using System.Diagnostics.Contracts;
using System.Runtime.InteropServices;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    internal sealed class PngService : ICompressedFormatService
    {
        public Size ParseHeader(byte[] data)
        {
            return PngImageData.ComputeSize(data);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SupportsFileExtension(string fileExtension)
        {
            // Ordinal and case-insensitive: ".PNG" matches, while "png" without the dot does not.
            return String.Equals(fileExtension, ".png", StringComparison.OrdinalIgnoreCase);
        }
    }
}
